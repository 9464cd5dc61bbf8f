/*
 * Map house button for one GameSceneID. It tints its Image grey while StoreData reports the scene
 * as locked, and it rechecks this whenever StoreUpdatePriceSignal fires. A click is dropped if the
 * pointer moved more than 10 pixels horizontally between press and release; otherwise onHouseClick
 * receives this button. scenceUnClick applies the same grey tint regardless of the lock.
 */
using System;
using strange.extensions.context.impl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MapHouseButton : CCButton
{
	[SerializeField]
	private GameSceneID m_SceneID;

	private bool mSceneLocked;
	private bool mScenceUnClick;
	private UnityEngine.UI.Image mHouseImage;
	private UnityEngine.Vector2 originPos;
	private UnityEngine.Vector2 endPos;

    /// <summary>
    /// The Image color multiplies the sprite, so a value of 128 per channel draws it at about half
    /// brightness.
    /// </summary>
    Color32 maskColor = new Color32(128, 128, 128, 255);
    Color32 normalColor = Color.white;

    [Inject]
    public GameMainController m_MianCtrl { get; set; }
	[Inject]
	public StoreUpdatePriceSignal m_StoreUpdate { get; set; }

	public Action<MapHouseButton> onHouseClick = delegate(MapHouseButton t) { };

	protected override void AddListeners()
	{
		base.AddListeners();
		m_StoreUpdate.AddListener(UpdataLockState);
		// mHouseImage is fetched here, so UpdataLockState and scenceUnClick depend on AddListeners
		// having run.
		mHouseImage = GetComponent<Image>();
	}
	protected override void RemoveListeners()
	{
		m_StoreUpdate.RemoveListener(UpdataLockState);
		base.RemoveListeners();
	}

    public GameSceneID sceneId { get { return m_SceneID; } }

	bool GetSceneLockStatus(GameSceneID pSceneID)
	{
		return StoreData.Instance.IsSceneLocked(pSceneID);
	}

	public void UpdataLockState()
	{
		mSceneLocked = GetSceneLockStatus(m_SceneID);
		if (mSceneLocked)
		{
            mHouseImage.color = maskColor;
		}
		else
		{
            mHouseImage.color = normalColor;
            // Only an unlocked house is passed to MapSceneManager's setPartyLock.
            GameObject.FindObjectOfType<MapSceneManager>().setPartyLock(m_SceneID, mHouseImage);
		}
	}

	public bool scenceUnClick
	{
		get{
			return mScenceUnClick;
		}
		set{
			mScenceUnClick = value;
		    mHouseImage.color = mScenceUnClick?maskColor:normalColor;
		}
	}

	protected override void OnButtonClick()
	{
		// For example, a press at x = 100 and a release at x = 115 gives a difference of 15, which
		// is over 10, so the click is dropped.
		if(Mathf.Abs(endPos.x - originPos.x) > 10){
			return;
		}
		base.OnButtonClick();
		onHouseClick.Invoke(this);
	}
	
	public override void OnButtonPressDown(PointerEventData eventData)
	{
		base.OnButtonPressDown(eventData);
		originPos = eventData.position;
	}

	public override void OnButtonPressUp(PointerEventData eventData)
	{
		base.OnButtonPressUp(eventData);
		endPos = eventData.position;
	}
}
