/*
 * Shows one saved recording entry. InitUI copies fields from a RecordVideoData and shows a like
 * count that grows with the hours since the save. It sets a localized title containing the show
 * index and starts loading the preview image. The loader reads the file from persistent storage,
 * falls back to a bundled texture on error, and rotates the image by its shape. After the first
 * good load of a path, it rewrites the file as PNG and records that in PlayerPrefs.
 * PlayTargetVideo hides the new tag, and DeleteTargetVideo destroys the entry.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Rendering;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using strange.extensions.mediation.impl;

namespace TabTale.Zenmenia
{
	public class ShowRecordVideoItemView:GameView
	{
		[Inject]
		public GameData gameData{ get; set;}
		[Inject]
		public GameRecordStateModel recordStateModel{ get; set;}
		[Inject]
		public GamePluginManager pluginManager{ get; set;}
		public RawImage targetPreviwImage;
		public Text titleContentText;
		public Text fansNumText;
		public GameObject newTagObj;
		public RecordVideoData targetVideoData;
		public int showTimesIndex;
		string previewTexturePath = string.Empty;
		string targetShowName= string.Empty;
		protected override void OnRegister ()
		{
			base.OnRegister ();
		}
		protected override void OnUnRegister ()
		{
			targetPreviwImage = null;
			titleContentText = null;
			fansNumText = null;
			newTagObj = null;
			base.OnUnRegister ();
		}
		void InitUI(RecordVideoData videoData)
		{
			this.targetVideoData = videoData;
			this.showTimesIndex = targetVideoData.showTimesIndex;
			this.targetShowName = targetVideoData.showName;
			// The saved path is a file name under the persistent data folder.
			this.previewTexturePath = Path.Combine(Application.persistentDataPath, targetVideoData.preViewTexturePath);
			int likesNum = targetVideoData.likesNum;
			bool isNew = targetVideoData.isNew;
			string dataStr = targetVideoData.saveTime;
			int timeBaseFactor = targetVideoData.timeBaseFactor;
			if(newTagObj!=null)
			{
				newTagObj.SetActive(isNew);
			}
			if(!string.IsNullOrEmpty(dataStr))
			{
				DateTime lastDT = DateTime.Parse(dataStr);
				float hourNum = (float)(DateTime.Now-lastDT).TotalHours;
				// Likes gain ceil(factor × hours^0.25); e.g. factor 10 and 16 hours adds ceil(10 ×
				// 2) = 20.
				likesNum+= Mathf.CeilToInt(timeBaseFactor*Mathf.Pow((hourNum),0.25f));
			}
			fansNumText.text = likesNum.ToString();
			string displayName = GameLocalization.Get("txt_map_performance");
			displayName = displayName.Replace("XX",showTimesIndex.ToString());
			if(titleContentText!=null)
			{
				titleContentText.text = displayName;
				// The preview load starts only when a title text is assigned.
				StartCoroutine(InitPreviewTexture());
			}
		}
		IEnumerator InitPreviewTexture()
		{
			string fpath = previewTexturePath;
			string filePath = "file://"+ previewTexturePath;
			Texture2D defaultTexture2D = Resources.Load("Image/GameHome1/BgMask3") as Texture2D;
			Texture2D targetTexture2D = defaultTexture2D;
			WWW www = new WWW(filePath);
			yield return www;
			// A failed load keeps the fallback texture, and nothing is saved over the preview.
			if(string.IsNullOrEmpty(www.error))
				targetTexture2D = www.texture;
			Debug.Log(" InitPreviewTexture fpath ::"+filePath +"\n www latest state ::"+ www.error);
			this.targetPreviwImage.texture = targetTexture2D;
			Debug.Log("targetPreviwImage fpath ::"+filePath +"\n targetTexture2D width::"+targetTexture2D.width+" height::"+targetTexture2D.height);
			RectTransform rectTransform = targetPreviwImage.gameObject.GetComponent<RectTransform>();
			// Textures wider than tall are turned 180 degrees about Z, and all others 90.
			if (rectTransform!=null && targetTexture2D!=null && (targetTexture2D.width > targetTexture2D.height)) {
				rectTransform.localEulerAngles = new Vector3(0,0,180);
			} else {
				rectTransform.localEulerAngles = new Vector3(0,0,90);
			}
			// The rewrite happens once per path: the PlayerPrefs key built from the path is set to
			// 1 after saving.
			bool canSaveFile = string.IsNullOrEmpty(www.error) && rectTransform!=null && targetTexture2D!=null&&(PlayerPrefs.GetInt("initPreview"+fpath)==0);
			yield return null;
			if(canSaveFile)
			{
				File.Delete(previewTexturePath);
				File.WriteAllBytes(previewTexturePath,targetTexture2D.EncodeToPNG());
				long fileSize=new System.IO.FileInfo(previewTexturePath).Length;
				Debug.LogWarning("preview image fpath ::"+ fpath);
				Debug.LogWarning("preview image file Exist ::"+ File.Exists(fpath));
				Debug.LogWarning("preview image filesize ::"+ fileSize+" now begin write to the file ");
				File.WriteAllBytes(fpath,targetTexture2D.EncodeToPNG());
				fileSize=new System.IO.FileInfo(fpath).Length;
				Debug.LogWarning("preview image filesize latest ::"+ fileSize);
				PlayerPrefs.SetInt("initPreview"+fpath,1);
			}
			// Disposing releases the request once its texture has been shown and saved.
			www.Dispose();
		}
		public void PlayTargetVideo()
		{
			// Marks the entry as seen and hides the new tag to match.
			targetVideoData.isNew = false;
			bool isNew = targetVideoData.isNew;
			if(newTagObj!=null)
			{
				newTagObj.SetActive(isNew);
			}
		}
		public void DeleteTargetVideo()
		{
			Destroy(this.gameObject);
		}
	}
}
