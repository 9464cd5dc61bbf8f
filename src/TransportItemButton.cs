/*
 * Button for one transport choice in the selection popup. Horse and Car are free; every other
 * transport loads a lock state that offers a rewarded video or a product unlock. A click on a
 * locked button shows that offer instead of selecting; an unlocked click passes on through the
 * base button and moves the selection highlight under it. During the first-time guide every click
 * is logged with a free, RV-available or RV-unavailable label.
 */
using System;
using TabTale;
using UnityEngine;

public class TransportItemButton : CCButton
{
	[SerializeField]
	private TransportType m_Transport;

	[SerializeField]
	private GameObject m_Selected;

	/// <summary>
	/// Stays null for Horse and Car, which is what marks them as free in OnButtonClick.
	/// </summary>
	private DressButtonState m_StateControl;

	public TransportType transport
	{
		get
		{
			return this.m_Transport;
		}
	}

	protected override void Start()
	{
		base.Start ();
		this.SetLockState ();
	}

	/// <summary>
	/// The highlight moves under the pressed button on press and is hidden on release.
	/// </summary>
	protected override void OnButtonPress(bool press)
	{
		if (press)
		{
			this.m_Selected.transform.SetLocal_X(base.transform.localPosition.x);
			this.m_Selected.SetActive(true);
		}
		else
		{
			this.m_Selected.SetActive(false);
		}
	}

	protected override void OnButtonClick()
	{
		bool guide = GameMainController.Record.GetGuideEnable("firstguide_map_party");

		if (guide) {

			if (m_StateControl != null && m_StateControl.IsLocked) {

				if (m_StateControl.RVState) {
					// The label joins the enum name with the state, for example Airplane becomes
					// "Airplane_rv available".
					string str = string.Format("{0}_rv available", m_Transport.ToString());
					CCFlurry.Count ("FirstTimeFlow_7_Prom_Transport_PopUp_Click", new object[] {
						"Clicked",
						str
					});
				} else {
					string str = string.Format("{0}_rv unavailable", m_Transport.ToString());
					CCFlurry.Count ("FirstTimeFlow_7_Prom_Transport_PopUp_Click", new object[] {
						"Clicked",
						str
					});
				}

			} else {
				string str = string.Format ("{0}_free", m_Transport.ToString ());
				CCFlurry.Count ("FirstTimeFlow_7_Prom_Transport_PopUp_Click", new object[] {
					"Clicked",
					str
				});
			}

		}

		// A locked button never calls base.OnButtonClick, so the selection is not passed on until
		// it is unlocked.
		if (m_StateControl != null && m_StateControl.IsLocked) {
			m_StateControl.ShowRV ();
		} else {
			base.OnButtonClick ();
			this.m_Selected.transform.SetLocal_X (base.transform.localPosition.x);
			this.m_Selected.SetActive (true);

			if (m_Transport == TransportType.Horse || m_Transport == TransportType.Car) {
				CCFlurry.Count ("RV_Category_Free_Item_Clicked", new object[] {
					"clicked",
					GameSceneID.PartyEntrance.GetFlurrySceneName() + "_" + m_Transport.GetPrefabsName()
				});
			}
		}
	}

	public void SetLockState()
	{
		if (m_Transport == TransportType.Horse || m_Transport == TransportType.Car) {
			return;
		}
		m_StateControl = CCLoad.Load<DressButtonState> ("transport_button_state", transform);
		m_StateControl.foreverLock = false;
		string flurryId = GameSceneID.PartyEntrance.GetFlurrySceneName() + "_" + m_Transport.GetPrefabsName();
		m_StateControl.InitRVInfo(GameProductID.UltimateDance, flurryId, CCMiniStoreType.DancePack);
	}
}
