/*
 * Plays the party score popup in timed stages. It scales the popup in, plays the firework, and has
 * every child PartyScoreItem fill its bar. It then counts up the fans gained and pops in the
 * earned stars. After a delay it points a guide hand at the close button. Closing stops or hides
 * that guide, destroys the popup and dispatches the GetPride step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.context.api;
using TabTale;
using TabTale.Zenmenia;

public class PartyScoreControl : GameView
{

    [Inject]
    public PartyStepControlSignal partyStepSignal{ get; set; }

	[SerializeField] private Text m_Score;
	[SerializeField] private GameObject[] m_Stars;

	[SerializeField] private ParticleSystem firework;
	[SerializeField] private GameObject closeButton;
	 [SerializeField] private Text addFunsNum;
	private int m_StarCount;
	private int getFunsNum;
	bool isGuidetip =false;
	Coroutine guide ;

	/// <summary>
	/// Stars and the popup start at zero scale so PlayStar can grow them in. Every child CCButton
	/// is routed to OnButtonClick.
	/// </summary>
	protected override void Awake ()
	{	
		base.Awake ();
		
		foreach(GameObject star in m_Stars)
		{
			star.transform.localScale = Vector3.zero;
		}
        var buttons = GetComponentsInChildren<CCButton>();
        foreach (var button in buttons)
        {
            button.onClick = OnButtonClick;
        }
        transform.localScale = Vector3.zero;
	}

	protected override void Start ()
	{
		base.Start ();
		transform.localScale = Vector3.zero;
		m_StarCount = PartyData.Instance.TrophiesNum;
		StartCoroutine (PlayStar ());
		addFunsNum.text = string.Format("Total + {0} Fans ",0);
		addFunsNum.gameObject.SetActive(false);
		// This is set after StartCoroutine, but PlayStar reads it only after its first wait, so
		// the value is in place by then.
		getFunsNum = PartyData.Instance.CurShowAddFunsNum;

	}

	IEnumerator PlayStar()
	{
		LeanTween.scale (this.gameObject, Vector3.one, 0.5f);
		yield return new WaitForSeconds(0.5f);
		if( firework != null)
		{	
			firework.Play();
            CCSound.Play(GameAudioType.Score_FireWork);
		}
		
		// Play score of categories //

		PartyScoreItem[] items = GetComponentsInChildren<PartyScoreItem>();
        CCSound.Play(gameObject, GameAudioType.Score_Score, true); 
		foreach( PartyScoreItem item in items )
		{
			item.PlayScore();
		}

		yield return new WaitForSeconds(2f);
		CCSound.Stop(gameObject);
		addFunsNum.gameObject.SetActive(true);
		// Fans count up at 500 per second, so a gain of 1000 runs for 2 s.
		float duration = getFunsNum/500f;
		LeanTween.value(addFunsNum.gameObject,delegate(float value) {
			addFunsNum.text = string.Format("{0} + {1} {2} ",GameLocalization.Get("txt_common_total") ,(int)value,GameLocalization.Get("txt_common_fans"));
		},0,getFunsNum,duration);
		yield return new WaitForSeconds(duration + 0.2f);
		GameObject star;
		// Only the first m_StarCount stars appear, each 0.2 s after the previous one.
		for( int i = 0; i < m_StarCount; ++i)
		{
			star = m_Stars[i];
			LeanTween.scale(star, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutElastic);
            CCSound.Play("4.05");
			yield return new WaitForSeconds(0.2f);
		}
		// The handle is kept so a click or close can cancel the guide before it shows.
		guide = StartCoroutine(showGuide()); 
	}

	IEnumerator showGuide(){

		yield return new WaitForSeconds(3f);
		// The flag is set as the hand appears, so clean-up hides it only once it has been shown.
		isGuidetip =true;
		GameMainController.Guide.ShowHandClick(closeButton.transform.position) ;
	}




	/// <summary>
	/// Any button stops the pending guide, but only Popup_Close also closes the popup.
	/// </summary>
	private void OnButtonClick(CCButton button)
	{
		if(button.ButtonID == GameButtonID.Popup_Close)
		{
			ClosePopup();
		}
		if(guide != null  ){
			StopCoroutine(guide);
			if(isGuidetip){ 
					GameMainController.Guide.HideHandClick();
			}

		}
	}

	public void ClosePopup()
	{
		if(guide != null  ){
			StopCoroutine(guide);
			if(isGuidetip){ 
					GameMainController.Guide.HideHandClick();
			}
		}
		Destroy(this.gameObject);
		partyStepSignal.Dispatch(DanceStep.GetPride);
	}
}
