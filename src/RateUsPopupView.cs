/*
 * Two-page rate-us popup. Registering clears GameData's rate-us limit data and opens on the first
 * page, with askStatus false. Sure on the first page moves to the second, and Sure on the second
 * calls the rate service and closes. False and Close always close the popup.
 */
using UnityEngine;
using UnityEngine.UI;

using TabTale;
using TabTale.Zenmenia;

public class RateUsPopupView : CCPopupView 
{
	[SerializeField] private GameObject m_AskTrue;
	[SerializeField] private GameObject m_AskFalse;

	protected override void OnRegister ()
	{
		base.OnRegister ();
		popupkey = "RateUs";
		GameData.Instance.ClearRateusLimitData ();
		askStatus = mAskStatus;
	}
		
	protected override void OnButtonClick (CCButton button)
	{
		switch (button.ButtonID) {
		case GameButtonID.Popup_Sure:
			// Sure on the "do you like it?" page turns to the rate page; Sure there goes to rate.
			if (!askStatus)
			{
				askStatus = true;
				break;
			}
			rateUsService.RateUs ();
			ClosePopup ();
			break;
		case GameButtonID.Popup_False:
		case GameButtonID.Popup_Close:
			ClosePopup ();
			break;
		}
	}

	[Inject]
	public IRateUsService rateUsService  { get; set; }

	private bool mAskStatus = false;
	/// <summary>
	/// Keeps the flag and the two page objects in step, so exactly one page is visible.
	/// </summary>
	private bool askStatus
	{
		get{ return mAskStatus;}
		set{
			mAskStatus = value;
			m_AskTrue.SetActive (value);
			m_AskFalse.SetActive (!value);
		}
	}
		
	protected override bool OnBackButtonPress ()
	{
		// Returns true on both paths, so the back press is consumed even when touch is disabled
		// and nothing closes.
		if (!m_MainCtrl.GetTouchEnable())
		{
			return true;
		}
		ClosePopup();
		return true;
	}
}
