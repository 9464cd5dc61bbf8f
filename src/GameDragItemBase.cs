/*
 * A draggable button that exposes its serialized item ID and its own transform through the
 * IGameItem members.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameDragItemBase : CCDragButton, IGameItem
{
    [SerializeField]
    protected GameItemID m_ItemID;

    public GameItemID ItemID { get { return m_ItemID; } }

    public Transform ItemTrans { get { return transform; } }

    protected override void Start()
    {
        base.Start();
    }
}
