/*
 * Shows star progress toward the next party on the map as a count label and a fill bar, with a
 * pulsing circle once the goal is reached. Progress comes from the StarData singleton below. It
 * caches the star count and persists it to PlayerPrefs, and it derives the goal from the number of
 * finished parties. When scenes have pending stars in forceID, Init shows the older count first,
 * and Play then flies one star per scene from its house button to the bar. Owning UltimateDance
 * pins the display at 3/3.
 */
using UnityEngine;
using System.Collections;
using strange.extensions.mediation.impl;
using TabTale;
using System;
using TabTale.Zenmenia;
using UnityEngine.UI;
using System.Collections.Generic;

public class MapStarManager : GameView
{
	[Inject]
	public TabTale.Zenmenia.GameData gameData { get; set; }

	[Inject]
	public StoreUpdateStateSignal m_UpdateStoreStateSingal { get; set; }
	public Transform m_endPos;
	GameObject star;
	public Image fillImage;
	public Text m_Text;
	public Image PartyImage;
	public Image circle;

	Color32 normalColor = Color.white;
	protected override void AddListeners ()
	{
		base.AddListeners ();
		m_UpdateStoreStateSingal.AddListener (UpdataState);

	}

	protected override void RemoveListeners ()
	{
		base.RemoveListeners ();
		m_UpdateStoreStateSingal.RemoveListener (UpdataState);

	}
	 void UpdataState ()
	{
		UpdateText (StarData.Instance.CurStar, StarData.Instance.NeedStarCount);
	}
	protected override void Start ()
	{
		base.Start ();
		Init ();

	}

	void Init ()
	{
		// The first child is the hidden star template that StarEffect clones.
		star = transform.GetChild (0).gameObject;
		if (StoreData.Instance.IsPurchased (GameProductID.UltimateDance)) {
			m_Text.text = string.Format ("{0}/{1}", 3, 3);
			fillImage.fillAmount = 1;
		} else {
			// With stars pending, the display starts from the older count so that Play can animate
			// up to CurStar.
			if (StarData.Instance.forceID.Count != 0) { 
				m_Text.text = string.Format ("{0}/{1}", StarData.Instance.OldStar, StarData.Instance.NeedStarCount);
				fillImage.fillAmount = StarData.Instance.OldStar * 1.0f / StarData.Instance.NeedStarCount;
			} else {
				m_Text.text = string.Format ("{0}/{1}", StarData.Instance.CurStar, StarData.Instance.NeedStarCount);
				fillImage.fillAmount = StarData.Instance.CurStar * 1.0f / StarData.Instance.NeedStarCount;
			}
		}
	}

	public void Play (Action onFinished)
	{
		StartCoroutine (playStar (onFinished));
	}

	IEnumerator playStar (Action onFinished)
	{
		// Each yield waits for one whole StarEffect, so stars fly one after another, about 1.2 s
		// each; the list is cleared only after all have landed.
		foreach (var sceneID in StarData.Instance.forceID) {
			Vector3 starPos = getStartPos (sceneID);
			yield return StarEffect (starPos);
		}
		StarData.Instance.forceID.Clear ();
		if (onFinished != null)
			onFinished ();

	}

	Vector3 getStartPos (GameSceneID ID)
	{
		// If no house has the ID, the star starts at the world origin.
		MapHouseButton[] houseButtons = FindObjectsOfType<MapHouseButton> ();
		Vector3 starPos = Vector3.zero;
		foreach (MapHouseButton house in houseButtons) {
			if (house.sceneId == ID) {
				starPos = house.transform.position;
				break;
			}
		}
		return starPos;
	}

	IEnumerator StarEffect (Vector3 starPos)
	{
		GameObject flyingStar = Instantiate (star);
		flyingStar.SetActive (true);
		flyingStar.transform.SetParent (m_endPos);
		flyingStar.transform.localScale = Vector3.one;
		flyingStar.transform.position = starPos;
		//确定位置
		CCAction.Move (flyingStar, m_endPos.position, 1f, LeanTweenType.linear);
		yield return new WaitForSeconds (1f);
		CCAction.ScaleTo (m_endPos.gameObject, Vector3.one * 1.3f, 0.2f, LeanTweenType.linear);
		CCSound.Play ("1.07_star");
		Destroy (flyingStar);
		fillImage.GetComponentInChildren<ParticleSystem> ().Play ();
		UpdateText (StarData.Instance.CurStar, StarData.Instance.NeedStarCount);
		yield return new WaitForSeconds (0.2f);
		CCAction.ScaleTo (m_endPos.gameObject, Vector3.one, 0.2f, LeanTweenType.linear);
		ShanAnim ();
	}

	void UpdateText (int cur, int need)
	{
		if (StoreData.Instance.IsPurchased (GameProductID.UltimateDance)) {
			cur = 3;
			need = 3;
			// A full fill here makes PlaySliderAnim skip its animation.
			fillImage.fillAmount = 1;
		}
		m_Text.text = string.Format ("{0}/{1}", cur, need);
		StartCoroutine (PlaySliderAnim (cur, need));
	}

	IEnumerator PlaySliderAnim (int cur, int need)
	{
		if (fillImage.fillAmount < 0.99f) {
			// Splits the gap into 30 per-frame steps; e.g. cur 2, need 3 and fill 0.333 give a
			// delta of 0.0111, which reaches 0.667 after 30 frames.
			float delta = (cur * 1f / need - fillImage.fillAmount) / 30f;
			for (int i = 30; i > 0; i--) {
				fillImage.fillAmount = fillImage.fillAmount + delta;
				yield return new WaitForEndOfFrame ();

			}
		}

	}

	public void ShanAnim ()
	{
		if (StoreData.Instance.IsPurchased (GameProductID.UltimateDance)) {
			return;		
		}
		if (StarData.Instance.CurStar == StarData.Instance.NeedStarCount) {
			PartyImage.color = normalColor;
			// Restarted rather than stacked, so only one pulse loop drives the circle.
			StopCoroutine ("play");
			StartCoroutine ("play");
		}

	}

	/// <summary>
	/// Started by name so that StopCoroutine("play") can reach it. Each cycle grows the circle to
	/// 1.2× while fading it out over 0.75 s, then hides and resets it and pauses 0.2 s.
	/// </summary>
	IEnumerator play ()
	{
		while (true) {
			circle.gameObject.SetActive (true);
			CCAction.ScaleTo (circle.gameObject, Vector3.one * 1.2f, 0.75f, LeanTweenType.linear);
			LeanTween.alpha (circle.rectTransform, 0, 0.75f);
			yield return new WaitForSeconds (0.75f);
			circle.gameObject.SetActive (false);
			circle.transform.localScale = Vector3.one;
			circle.color = Color.white;

			yield return new WaitForSeconds (0.2f);
		}
	}
}

namespace TabTale.Zenmenia{
	public class StarData
	{
		/// <summary>
		/// A lazily created singleton; -1 in the fields below means the value has not been loaded
		/// yet.
		/// </summary>
		private static StarData instance;
		private int m_CurStar = -1;
		private int m_OldStar = -1;
		public List<GameSceneID> forceID = new List<GameSceneID>();
		public static StarData Instance {
			get {
				if (instance == null) {
					return instance = new StarData ();
				}
				return instance;
			}
		}

		public int OldStar{
			get{
				// OldStar defaults to the current count until the map saves it.
				if (m_OldStar < 0) {
					m_OldStar = CurStar;
				}
				return m_OldStar;
			}
			set{
				m_OldStar = value;
			}
		}

		public int CurStar {
			get {
				if (m_CurStar < 0) {
					// Loaded once from PlayerPrefs; a missing key reads as 0.
					m_CurStar = PlayerPrefs.GetInt ("scene_star");
				}
				return m_CurStar;
			}
			set {
				// Clamped to the goal and written to PlayerPrefs at once; e.g. setting 5 with a
				// goal of 3 stores 3.
				if (value >= NeedStarCount) {
					value = NeedStarCount;
				}
				m_CurStar = value;
				PlayerPrefs.SetInt ("scene_star", m_CurStar);
			}
		}


		/// <summary>
		/// 0 finished parties need 1 star, 1 needs 2, and 2 or more need 3.
		/// </summary>
		public int NeedStarCount {
			get {
				int count = PartyData.Instance.FinishedCount;
				if (count >= 2) {
					return 3;
				} else {
					return count + 1;
				}

			}
		}

		public bool PartyEnterEnable {
			get{ 

				return CurStar >= NeedStarCount;
			}
		}

		public void Clear ()
		{
			
			// The CurStar setter persists the reset, while OldStar is kept only in memory.
			CurStar = 0;
			OldStar = 0;
			forceID.Clear ();
			if (!StoreData.Instance.IsPurchased (GameProductID.UltimateDance)) {
				CCFlurry.Count ("Main_Scene_Lock");
			}
		}
	}
}
