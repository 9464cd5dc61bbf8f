/*
 * Shows the recorded video frame from PartyData, then flies a copy into a target and closes
 * itself. Start puts the stored texture and one shared uv rect on both images. Show and Hide scale
 * the main panel over 0.5 s, ignoring time scale, and return that duration. OnShow runs the
 * coroutine that flashes, waits, moves and shrinks the fly image onto the target, pulses the
 * target, then closes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class SaveVideoPopup : CCPopupView {
	[SerializeField]
	private RawImage 	mainTexture;
	[SerializeField]
	private RawImage 	flyTexture;
	[SerializeField]
	private GameObject 	flyTarget;
	[SerializeField]
	private GameObject 	mainPanel;
	[SerializeField]
	private ParticleSystem flashParticle;

	[Inject]
	public PartyStepControlSignal	partyStepSignal { get; set; }	
	
	private PartyData gameData {
		get {
			return PartyData.Instance;
		}
	}
	
	protected override void OnRegister() {
		base.OnRegister();
		popupkey = "SaveVideoPopup";
	}
	
	
	protected override void Start() {
		base.Start();
		
		if(gameData.recordVideoTempTexture != null) {
			var tex2d = gameData.recordVideoTempTexture;
			mainTexture.texture 	= tex2d;
			flyTexture.texture 		= tex2d;
			
			RectTransform rtf = mainTexture.gameObject.GetComponent<RectTransform>();
			// Both images get the same uv rect, so the flying copy crops like the main one.
			Rect uv = CCTool.AutoAdaptImage(rtf, tex2d);
			mainTexture.uvRect 	= uv;
			flyTexture.uvRect 	= uv;	
		}
	}
	
	protected override float Show() {
		transform.localScale = Vector3.one;
		gameObject.SetActive(true);

		mainPanel.transform.localScale = Vector3.zero;
		LeanTween.scale(mainPanel, Vector3.one, 0.5f).setEase(LeanTweenType.easeInOutSine).setIgnoreTimeScale(true);
		return 0.5f;
	}
	
	protected override float Hide() {
		LeanTween.scale(mainPanel, Vector3.zero, 0.5f).setEase(LeanTweenType.easeInOutSine).setIgnoreTimeScale(true);
		return 0.5f;
	}
	
	protected override void OnShow() {
		base.OnShow();
		StartCoroutine(StartProcessCaptureUI());
	}
	

	
	IEnumerator StartProcessCaptureUI() {
		if(flashParticle != null) {
			flashParticle.Play();
			yield return new WaitForSeconds(0.2f);
		}
		// With a flash particle the wait before flying totals 1.4 s, otherwise 1.2 s.
		yield return new WaitForSeconds(1.2f);
		
		CCSound.Play(GameAudioType.Story_Move);
		LeanTween.move(flyTexture.gameObject, flyTarget.transform.position, 0.5f);
		LeanTween.scale(flyTexture.gameObject, Vector3.zero, 0.5f);
		yield return new WaitForSeconds(0.5f);
		
		StarItweenScale();
		yield return new WaitForSeconds(0.1f);
		ClosePopup();
	} 
	
	void StarItweenScale() {
		// The target grows to 1.3 in 0.08 s, then returns to 1 in 0.15 s.
		LeanTween.scale(flyTarget, Vector3.one * 1.3f, 0.08f).setOnComplete(()=>{LeanTween.scale(flyTarget, Vector3.one, 0.15f);});
		CCLoad.LoadGameObject("particle_getfree", flyTarget.transform, true);
		CCSound.Play(GameAudioType.Button_Open);
	}
	
}
