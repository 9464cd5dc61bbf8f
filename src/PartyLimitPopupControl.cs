/*
 * Popup shown when the player lacks the stars needed, showing current stars against the required
 * count as text and a fill bar. Closing it with the X or back button returns to the map, and a
 * store update signal closes it. Impressions and clicks are counted in analytics only after the
 * first-time flow is finished.
 */
using System;
using strange.extensions.signal.impl;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;

public class PartyLimitPopupControl : CCPopupView
{
	[SerializeField]
	private Text m_StarText;
	[SerializeField]
	private Image m_Starbar;

	[Inject]
	public StoreUpdateStateSignal m_UpdateStoreStateSingal
	{
		get;
		set;
	}

	protected override void AddListeners()
	{
		base.AddListeners();
		this.m_UpdateStoreStateSingal.AddListener(new Action(this.PurchasedSucceed));
	}

	protected override void RemoveListeners()
	{
		this.m_UpdateStoreStateSingal.RemoveListener(new Action(this.PurchasedSucceed));
		base.RemoveListeners();
	}

	protected override void Start()
	{
		base.Start();
		int curStar = StarData.Instance.CurStar;
		int needStarCount = StarData.Instance.NeedStarCount;
		this.m_StarText.text = curStar + " / " + needStarCount;
		// Both values are cast to float so integer division does not truncate: 3 of 10 stars gives
		// a fill of 0.3 rather than 0.
		this.m_Starbar.fillAmount = (float) curStar / (float) needStarCount;

		// Impressions are counted only after the first-time flow, so guide players do not appear
		// in offer stats.
		if (CCBehavior.FirstFlowFinished)
		{
			CCFlurry.CountWithLuanchInfo("Special_offer_Impression", new object[]
				{
					"Clicks",
					"full_version"
				});
		}
	}


	protected override void OnButtonClick(CCButton button)
	{
		if (button.ButtonID == GameButtonID.Popup_Close)
		{
			this.ClosePopup();

			if (CCBehavior.FirstFlowFinished)
			{
				CCFlurry.Count ("Special_offer_PopUp_X_Clicked");
			}

			GameMainController.EnterScene(GameSceneID.Map);
		}

		// The store button only logs analytics here; what it opens is handled elsewhere.
		if (button.ButtonID == GameButtonID.Store_Btn)
		{
			if (CCBehavior.FirstFlowFinished) {

				CCFlurry.CountWithLuanchInfo ("Special_offer_clicked", new object[] {
					"Clicks",
					"full_version"
				});
			}
		}
	}

	protected override bool OnBackButtonPress()
	{
		// While touch is disabled the back press is swallowed without closing the popup.
		if (!this.m_MainCtrl.GetTouchEnable())
		{
			return true;
		}
		this.ClosePopup();
		GameMainController.EnterScene(GameSceneID.Map);
		return true;
	}

	/// <summary>
	/// A store state update closes the popup without going to the map.
	/// </summary>
	private void PurchasedSucceed()
	{
		this.ClosePopup();
	}
}
