/*
 * Popup that lets the player choose a party transport and stores the choice in PartyEntranceData
 * for the entrance cutscene. Clicking a transport button records it, closes the popup and turns
 * off the background blur. If the popup closes with nothing chosen, Car is stored; the back button
 * acts as a click on the default button.
 */
using System;
using strange.extensions.signal.impl;
using UnityEngine;

public class TransportSelectControl : CCPopupView
{
	private TransportType m_SelectedTransport = TransportType.None;

	[SerializeField]
	private CCButton defaultSelectButton;


	protected override void Awake()
	{
		base.Awake();
		this.popupkey = "Transport_Select";
		CCFlurry.Count ("RV_Category_Open", new object[] {
			"Automatically",
			GameSceneID.PartyEntrance.GetFlurrySceneName() + "_TransportSelect"
		});
	}

	protected override void OnButtonClick(CCButton button)
	{
		base.OnButtonClick(button);
		// Only transport buttons select; other buttons get just the base handling.
		if (button is TransportItemButton)
		{
			this.m_SelectedTransport = (button as TransportItemButton).transport;
			PartyEntranceData.Instance.transport = (button as TransportItemButton).transport;
			this.ClosePopup();
			// The blur is zeroed and disabled so the scene behind shows clearly once the popup
			// closes.
			RapidBlurEffect rapid = UnityEngine.Object.FindObjectOfType<RapidBlurEffect> ();
			rapid.BlurSpreadSize = 0;
			rapid.BlurIterations = 0;
			rapid.DownSampleNum = 0;
			rapid.enabled = false;

			CCFlurry.Count ("Main_Scene_Trasport_Selected", new object[] {
				"Selected",
				PartyEntranceData.Instance.transport.ToString()
			});
		}
	}

	protected override void PlayEnd ()
	{
		base.PlayEnd ();
	}

	/// <summary>
	/// Runs as the popup finishes closing; writes the choice again, so a close with no pick still
	/// leaves a valid transport.
	/// </summary>
	public override void OnDelayClose()
	{
		if (this.m_SelectedTransport == TransportType.None)
		{
			this.m_SelectedTransport = TransportType.Car;
		}
		PartyEntranceData.Instance.transport = this.m_SelectedTransport;
		base.OnDelayClose();
	}

	protected override bool OnBackButtonPress()
	{
		this.OnButtonClick (defaultSelectButton);
		return true;
	}
}
