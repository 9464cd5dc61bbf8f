/*
 * Binds one saved dance recording to a scroll-grid cell: its number label, new marker, like count
 * and a preview image read from persistent storage. Assigning ItemRecordVideo fills all of these
 * and wires the delete and play buttons. Deleting removes the record from VideoData's list and
 * saves it, shrinks the cell, destroys it and then fires OnDeletedItem. Playing clears the new
 * flag, saves, and dispatches the record on PartyData's signal.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TabTale.Plugins.Ezreal;
using TabTale;
using TabTale.Zenmenia;
using System.IO;
using Object = UnityEngine.Object;

public class MapVideoItem : CCScrollDragButton
{
	
    
	[SerializeField]
	private Text m_TextName;
    
	int videoIndex;
    

	[SerializeField]
	private GameObject newTips;
	[SerializeField]
	private Text funsNum;
    
	[SerializeField]
	private CCButton deletedBtn;
	[SerializeField]
	private CCButton showRecordButton;
    
	[SerializeField]
	private RawImage recordVideoImage;
    
	RecordVideoData recordVideo;

	// The preview loaded for this item alone; destroyed with the item.
	Texture2D m_Preview;

    public  Action OnDeletedItem;
	
	public RecordVideoData ItemRecordVideo {
		get{ return recordVideo; }
		set {
			recordVideo = value;
			SetRecordVideoData ();
		}
	}
	
	private PartyData gameData {
		get{ 
			return PartyData.Instance;
		}
	}

    
	public void SetIndex (int index)
	{
		videoIndex = index;
		string content = GameLocalization.Get ("txt_mydance_count");
		// Turns each XX in the localized text into a format slot; e.g. with index 4, every XX
		// becomes 4.
		content = content.Replace ("XX", "{0}");
		m_TextName.text = string.Format (content, index);
	}

	
	private void SetRecordVideoData ()
	{
		// A null record leaves the cell's previous texts and button handlers unchanged.
		if (recordVideo == null) {
			return;
		}
		SetIndex (recordVideo.showTimesIndex);
		newTips.SetActive (recordVideo.isNew);
		funsNum.text = recordVideo.likesNum.ToString ();
		deletedBtn.onClick = OnDeletedButton;
		showRecordButton.onClick = OnShowRecordVideoButton;

		if (!string.IsNullOrEmpty (recordVideo.preViewTexturePath)) {
			StartCoroutine (LoadSaveImage (recordVideo.preViewTexturePath));
		}
	}

	IEnumerator LoadSaveImage (string imageName)
	{
		// The stored path is relative to persistentDataPath and is read through a file URL.
		var path = "file://" + Path.Combine (Application.persistentDataPath, imageName);
		using (var www = new WWW (path)) {
			yield return www;
			var texture = www.texture;
			recordVideoImage.texture = texture;
			// Kept so OnDestroy can free this texture.
			m_Preview = texture;
		}
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		if (m_Preview != null) {
			Destroy (m_Preview);
		}
	}
	
	void OnDeletedButton (CCButton button)
	{
		VideoData.Instance.AllVideosData.myDanceVideoData.Remove (recordVideo);
		VideoData.Instance.SaveNewVideosData ();
		StartCoroutine (DeletedItem ());
	}
	
	IEnumerator DeletedItem ()
	{
		LeanTween.scaleY (gameObject, 0, 0.3f);
		
		yield return new WaitForSeconds (0.3f);
		// The callback runs in the same frame as Destroy, before the object is actually removed,
		// which is why the owner waits a frame before resizing.
		Destroy (gameObject);
        if(OnDeletedItem !=null){
            OnDeletedItem ();
        }
	}
	
	void OnShowRecordVideoButton (CCButton button)
	{
		recordVideo.isNew = false;
		newTips.SetActive (recordVideo.isNew);
		VideoData.Instance.SaveNewVideosData ();
		gameData.playFullVideoDataSgnal.Dispatch (recordVideo);
	}
	
	
}
