/*
 * A CCButton carrying an item ID that, after the normal click sound and onClick, also passes that
 * ID to onItemClick.
 */
using UnityEngine;

public class CCItemButton : CCButton
{
	[SerializeField]
	private GameItemID m_ItemID;
	public GameItemID ItemID
	{
		get { return m_ItemID; }
	}
	
	public System.Action<GameItemID> onItemClick = t=>{};
	
	protected override void OnButtonClick()
	{
		base.OnButtonClick();
		onItemClick (ItemID);
	}
}
