/*
 * Plays the reward sequence for an earned star. Start closes any open mini store, adds 5 to 9
 * character fans, parks the progress bar at ShowPosition and launches PlayEffect. PlayEffect
 * increments the shared star count and animates the star flying to EndPosition while the bar
 * returns to its saved spot. It then refreshes the text and fill through UpdateStarText and closes
 * the view. The bar reads StarData and StoreData, and once UltimateDance is owned it shows a fixed
 * full 3/3.
 */
using UnityEngine;
using System.Collections;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine.UI;
using System;


public class FinishStarManager :  GameView {
	
	public GameObject starParent;
	public Transform EndPosition;
	public Image fillImage;
	public Text m_Text;
	public Transform ShowPosition;
	public GameObject star;
	
	private Vector3 starPos;
	private bool isOK=false;
	[Inject]
	
	public GameData gameData{ set; get; }

	// Use this for initialization
	protected override void Start ()
	{
		// This is checked before PlayEffect increments the count, so the unlock event fires only
		// on the star that brings CurStar up to NeedStarCount, e.g. 4 of 5 becoming 5 of 5.
		if (StarData.Instance.CurStar < StarData.Instance.NeedStarCount)
		{
			isOK = true;
		}

		Transform miniStore = transform.parent.Find ("Panel_MiniStore(Clone)");
		
		if((miniStore!=null)&&(miniStore.GetComponent<MiniStoreManager>()!=null))
		{
			miniStore.GetComponent<MiniStoreManager>().GetComponent<AppModalView>().Close();
		}
		gameData.CharacterFans += UnityEngine.Random.Range (5, 10);

		// The bar's original position is kept so PlayEffect can move it back next to the flying
		// star before sliding it out to ShowPosition again.
		starPos=fillImage.transform.parent.position;
		fillImage.transform.parent.position=ShowPosition.position;
		UpdateStarText();

		StartCoroutine(PlayEffect());
	}
	
	public IEnumerator PlayEffect()
	{

		StarData.Instance.CurStar += 1;
		CCFlurry.Count("Main_Scene_Unlock_Progress", "Progress", StarData.Instance.CurStar + "_of_" + StarData.Instance.NeedStarCount);
		if (isOK && !StoreData.Instance.IsPurchased(GameProductID.UltimateDance) && StarData.Instance.CurStar == StarData.Instance.NeedStarCount)
		{
			CCFlurry.Count("Main_Scene_Unlocked");
		}

		yield return new WaitForSeconds(0.1f);
		CCAction.MoveLocalY(starParent,0,2,LeanTweenType.easeOutBounce);
		
		CCAction.RotateToZ(starParent,180,1,LeanTweenType.linear);
		yield return new WaitForSeconds(1);
		CCAction.RotateToZ(starParent,360,1,LeanTweenType.linear);
		CCSound.Play("1.05_star");
		yield return new WaitForSeconds(0.2f);
		yield return new WaitForSeconds(0.2f);
		yield return new WaitForSeconds(1.1f);
		CCAction.MoveX(starParent,EndPosition.position.x,1,LeanTweenType.linear);
		CCAction.MoveY(starParent,EndPosition.position.y,1,LeanTweenType.easeInCirc);
		CCAction.ScaleTo(starParent,new Vector3(0.5f,0.5f,0.5f),1,LeanTweenType.linear);
		if(fillImage.transform.parent.gameObject!=null)
		CCAction.Move(fillImage.transform.parent.gameObject,starPos,0.2f,LeanTweenType.linear);
		yield return new WaitForSeconds(1);
		CCSound.Play("1.07_star");
		starParent.SetActive(false);
		CCAction.ScaleTo(star,Vector3.one*1.3f,0.2f,LeanTweenType.linear);
		fillImage.GetComponentInChildren<ParticleSystem>().Play();
		// This runs after the increment, so the text now shows the new count, while the call in
		// Start showed the old one.
		UpdateStarText();
		yield return new WaitForSeconds(0.2f);
		CCAction.ScaleTo(star,Vector3.one,0.2f,LeanTweenType.linear);
		yield return new WaitForSeconds(1);
		if(fillImage.transform.parent.gameObject!=null)
		CCAction.Move(fillImage.transform.parent.gameObject,ShowPosition.position,0.2f,LeanTweenType.linear);
		
		starParent.SetActive(false);
		
		yield return new WaitForSeconds(1);
		close();
	}
	
	
	public void close()
	{
		transform.GetComponent<AppModalView>().Close();
	}
	
	private void UpdateStarText()
	{
		int curStar = StarData.Instance.CurStar;
		int needStar = StarData.Instance.NeedStarCount;
		if (StoreData.Instance.IsPurchased(GameProductID.UltimateDance))
		{
			curStar = 3;
			needStar = 3;
			fillImage.fillAmount = (float)curStar/needStar;
		}
		m_Text.text = curStar + "/" + needStar;

		if (!StoreData.Instance.IsPurchased(GameProductID.UltimateDance))
		{
			StartCoroutine(PlayStarAnim());
		}
	}

	private IEnumerator PlayStarAnim()
	{
		//update bar
		float chageValue = ((float)StarData.Instance.CurStar/StarData.Instance.NeedStarCount - fillImage.fillAmount) /30;
		// The gap between the current fill and the new ratio is spread over 30 frames; e.g. 2 of 4
		// stars with fill 0.25 gives steps of about 0.0083, ending at 0.5.
		for (int i =30; i> 0; i--)
		{
			fillImage.fillAmount += chageValue;
			yield return new WaitForEndOfFrame();
		}
	}

}
