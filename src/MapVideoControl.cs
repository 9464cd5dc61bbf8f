/*
 * Shows a popup listing the player's recorded dance videos in a scroll grid, with one MapVideoItem
 * per saved video followed by two empty cells. The cells are built on each show from the list held
 * by VideoData. Each item removes itself from that same list and then calls back here, so the grid
 * is resized a frame later. Show and Hide tween the main panel to and from StartShowPos, and a
 * Flurry timer runs from Start until OnDelayClose.
 */
using System;
using UnityEngine;
using System.Collections;
using TabTale.Plugins.Ezreal;
using TabTale;
using System.Collections.Generic;
using TabTale.Zenmenia;

public class MapVideoControl : CCPopupView
{
	
	[SerializeField]
	private GameObject mask;
	[SerializeField]
	private GameObject mainPanel;
	[SerializeField]
	private GameObject StartShowPos;
	
	private CCScrollControl m_ScrollControl;
	private List<RecordVideoData> myVideosData;
	
	protected override void Start ()
	{
		base.Start ();
		popupkey = "Map_Video";
		// This is a reference to the shared list, not a copy, so deletions made by items are seen
		// here.
		myVideosData = VideoData.Instance.AllVideosData.myDanceVideoData;

		CCFlurry.TimeStart (CCFlurry.GetSceneDurationKey ("My Dances", false));
		CCFlurry.CountWithLuanchInfo("My Dances_entry_unlocked","Progress",StarData.Instance.CurStar);
	}
	
	protected override void OnShow ()
	{
		base.OnShow ();
		InitItems ();
	}

	public override void OnDelayClose ()
	{
		base.OnDelayClose ();

		CCFlurry.TimeEnd (CCFlurry.GetSceneDurationKey ("My Dances", false));
	}
	
	void InitItems ()
	{
		m_ScrollControl = GetComponentInChildren<CCScrollControl> ();
		// Grid layout and scrolling stay off while cells are added, and come back on only after
		// InitSize has measured the filled grid.
		m_ScrollControl.SetGridEnable (false);
		m_ScrollControl.ScrollRect.enabled = false;

        // Walks the list from the end, so the last entry becomes the first cell; e.g. videos [A,
        // B, C] give cells C, B, A.
        for (int i = myVideosData.Count -1;i >=0; i--) {
            var item = CCLoad.Load<MapVideoItem> ("map_video_item", m_ScrollControl.GridGroup.transform);
            item.ItemRecordVideo = myVideosData [i];
            item.OnDeletedItem = OnDeletedItem;
        }
		
		m_ScrollControl.GridGroup.transform.SetLocal_X (m_ScrollControl.GetComponent<RectTransform> ().GetWidth ());
		
		//填充空单元格
		int emtyCount = 2;
		for (int i = 0; i < emtyCount; i++) {
			CCLoad.LoadGameObject ("map_video_empty", m_ScrollControl.GridGroup.transform, true);
		}
		m_ScrollControl.InitSize ();
		m_ScrollControl.SetGridEnable (true);
		m_ScrollControl.ScrollRect.enabled = true;
	}
	
	protected override float Show ()
	{
		transform.localScale = Vector3.one;
		gameObject.SetActive (true);
		mainPanel.transform.localScale = Vector3.zero;
		mainPanel.transform.localPosition = StartShowPos.transform.localPosition;
		LeanTween.scale (mainPanel, Vector3.one, 0.5f).setEase (LeanTweenType.easeInOutSine).setIgnoreTimeScale (true);
		LeanTween.moveLocal (mainPanel, Vector3.one, 0.5f).setEase (LeanTweenType.easeInOutSine).setIgnoreTimeScale (true);
		
		// Returns the tween length, 0.5 s, as the duration of the show animation; Hide does the
		// same.
		return 0.5f;

	}
	
	protected override float Hide ()
	{
		LeanTween.scale (mainPanel, Vector3.zero, 0.5f).setEase (LeanTweenType.easeInOutSine).setIgnoreTimeScale (true);
		LeanTween.moveLocal (mainPanel, StartShowPos.transform.localPosition, 0.5f).setEase (LeanTweenType.easeInOutSine).setIgnoreTimeScale (true);
		return 0.5f;

	}

    void OnDeletedItem() {
        StartCoroutine (deleyDeletedItem ());
    }

    /// <summary>
    /// Waits for the end of the frame so the item destroyed in MapVideoItem.DeletedItem is gone
    /// from the grid before InitSize measures it.
    /// </summary>
    IEnumerator deleyDeletedItem() {
        yield return new WaitForEndOfFrame ();
            m_ScrollControl.InitSize ();
            m_ScrollControl.SetGridEnable (true);
            m_ScrollControl.ScrollRect.enabled = true;
    }
}
