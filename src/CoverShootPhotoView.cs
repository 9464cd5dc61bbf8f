/*
 * Photo slot that screenshots the scene for one cover ID, writes it as a PNG under the temporary
 * cache and flies the picture into its frame. TakeShoot captures synchronously, then waits for
 * DelayMove. Capture centres the main camera on x 0 and sends CSCoverShowSingal with true before
 * the grab and false after. It then restores the camera. DelayMove blocks touch during the tween,
 * then plays the particle and shows the selected marker. OnDisable clears the sprite and destroys
 * the texture.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TabTale;
using System.IO;
using strange.extensions.signal.impl;

public class CoverShootPhotoView : GameView
{
	[Inject]
	public CSCoverShowSingal m_CoverShowSingal{ get; set; }

	[SerializeField]
	private CoverPhotoID m_PhotoID;
	[SerializeField]
	private GameObject m_Selected;
	[SerializeField]
	private Image m_Photo;

	/// <summary>
	/// The slot owns this texture and destroys it on a retake or when disabled.
	/// </summary>
	private Texture2D m_ShotTexture;
	/// <summary>
	/// Holds the PNG written by the latest capture unless a caller sets it.
	/// </summary>
	private string m_SavePath;

	[Inject]
	public GameMainController m_MainControl { get; set; }

	protected override void Start ()
	{
		base.Start ();
	}

	public Image Photo
	{
		get { return this.m_Photo; }
	}

	public string SavePath
	{
		get{ return this.m_SavePath; }
		set{ this.m_SavePath = value; }
	}

	public CoverPhotoID PhotoID
	{
		get{ return this.m_PhotoID; }
	}

	public IEnumerator TakeShoot()
	{
		CaptureScreenshot ();
		yield return StartCoroutine (DelayMove ());
	}

	private void CaptureScreenshot()
	{
		Vector3 beforepos = Camera.main.transform.position;
		// Only x is zeroed; y and z are kept, and the old position returns at the end of the
		// capture.
		Camera.main.transform.position = new Vector3 (0, Camera.main.transform.position.y, Camera.main.transform.position.z);
		m_CoverShowSingal.Dispatch (true);
		// A retake replaces the slot's earlier shot, which is destroyed as on disable.
		if (this.m_ShotTexture != null)
			Destroy (this.m_ShotTexture);
		this.m_ShotTexture = CCLoad.GetScreenShotWithWidth (592, null, TextureFormat.RGB24);
		m_Photo.sprite = CCTool.TextureToSprite (this.m_ShotTexture);
		byte[] bytes = m_ShotTexture.EncodeToPNG ();
		// The name includes CCTool.GetTime(), so shots taken at different times go to separate
		// files.
		string fileName = string.Format ("{0}/shot_{1}.png", Application.temporaryCachePath, CCTool.GetTime ());
		File.WriteAllBytes (fileName, bytes);
		this.m_SavePath = fileName;
		bytes = null;
		m_CoverShowSingal.Dispatch (false);
		Camera.main.transform.position = beforepos;
	}

	IEnumerator DelayMove()
	{
		float scaletRatio = 0.22f;
		m_MainControl.SetTouchEnable (false);
		// The photo starts at screen centre, converted through the UI camera. It shrinks from 1.2
		// (3 × 0.4) to 0.44 and 0.33, then to 0.22 as it moves to local zero.
		m_Photo.transform.position = GameMainController.UICamera.ScreenToWorldPoint (new Vector2 (Screen.width / 2, Screen.height / 2));
		m_Photo.transform.localScale = Vector3.one * 3f * 0.4f;
		m_Photo.gameObject.SetActive (true);
		LeanTween.scale (m_Photo.gameObject, Vector3.one * 2f * scaletRatio, 0.3f);
		yield return new WaitForSeconds (0.3f);
		LeanTween.scale (m_Photo.gameObject, Vector3.one * 1.5f * scaletRatio, 0.3f);
		yield return new WaitForSeconds (0.3f);
		LeanTween.moveLocal (m_Photo.gameObject, Vector3.zero, 0.5f);
		LeanTween.scale (m_Photo.gameObject, Vector3.one * scaletRatio, 0.5f);
		// Two 180° steps of 0.25 s give one full turn while the 0.5 s move and shrink run.
		LeanTween.rotateZ (m_Photo.gameObject, 180f, 0.25f);
		yield return new WaitForSeconds (0.25f);
		LeanTween.rotateZ (m_Photo.gameObject, 360f, 0.25f);
		yield return new WaitForSeconds (0.25f);

		// Touch comes back and the marker shows only after about 1.1 s of tweens.
		this.GetComponentInChildren<ParticleSystem> ().Play ();
		m_MainControl.SetTouchEnable (true);
		SetSelectedEnable (true);
	}

	public void SetSelectedEnable(bool enable)
	{
		m_Selected.SetActive (enable);
	}

	protected override void OnDisable ()
	{
		base.OnDisable ();
		// The sprite is cleared before its texture is destroyed, so the Image stops referencing
		// it.
		this.m_Photo.sprite = null;
		if (this.m_ShotTexture != null) 
		{
			Destroy (this.m_ShotTexture);
			this.m_ShotTexture = null;
		}
	}
}
