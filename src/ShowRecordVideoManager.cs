/*
 * Plays a recorded dance video inside a popup and collects a one-to-three-star vote for it. A
 * signal delivers the recording as JSON, as a cached or new random recording, or as a ready data
 * object. InitVideoData then hides the surrounding UI and starts ShowVideoPopupCoro, which builds
 * a 3D scene under one environment root and renders it through a camera into a RenderTexture shown
 * on a RawImage. StartPlayDance runs the animations, camera path, timed effects, music and
 * countdown bar in parallel coroutines, which end when shared flags such as animIsPlaying and
 * isCameraAnimPlaying turn false. CloseVideoPopup runs StopVideoAndBack once to tear everything
 * down, and PartyData.Instance.isPlayingRecord blocks a second video while one runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TabTale;
using strange.extensions.mediation.impl;
using System.Collections;
using System;
using TabTale.Zenmenia;
using LitJson;

public class ShowRecordVideoManager : GameView, IBackButtonListener
{


	/// <summary>
	/// 隐藏节点容器
	/// </summary>
	public GameObject hideTargetParent;

	/// <summary>
	/// 过渡阶段节点容器
	/// </summary>
	public GameObject transitionParent;
	/// <summary>
	/// 显示节点容器
	/// </summary>
	public GameObject showTargetParent;
	/// <summary>
	/// The record user interface tip.
	/// </summary>
	public GameObject recordUITip;
	/// <summary>
	/// The gray bg.
	/// </summary>
	public GameObject grayBg;

	public GameObject shieldBg;

	public GameObject backUIButton;

	public Text randomNameTxt;

	public GameObject startPlayButton;

	public GameObject replayButton;



	//  video bottom UI
	public GameObject grayBgImage;
	public GameObject topShieldBg;
	public GameObject[] votingStars;
	public GameObject votingTip;
	public Image progressFillBar;
	public Image progressFillBarBg;
	public Text timeText;
	public GameObject bottomLeftAnchor;
	public GameObject bottomRightAnchor;


	/// <summary>
	/// Target size of the video RawImage in UI units. InitVideoTexture sets the image offsets to
	/// half of it on each side, then crops the texture's uvRect to fit this shape.
	/// </summary>
	public Vector2 viewRectSize = new Vector2(500,380);
	public RawImage videoImage;
	public RenderTexture videoRenderTexture;


	public GameObject storeUIParent;
	public GameObject videoUIParent;

	/// <summary>
	/// Record-state key that is false until the player first taps a star. While it is false,
	/// StartPlayDance shows the voting tip.
	/// </summary>
	private string GuideKey = "GUIDE_KEY";


	bool isProcessingFlurry = false;
	public GameObject viewRectPointTrans;

	[SerializeField]
	CCButton[] StarButtons;
	[SerializeField]
	GameObject VotePanel;

	bool paused = false;
	bool closeVideo = false;

	/// <summary>
	/// haveVote turns true on the first star tap of a showing. voteFinishedTime is set only on that
	/// first tap, to tap time plus 3 seconds. voteStars keeps the latest choice, from 1 to 3.
	/// </summary>
	bool haveVote = false;
	bool votingFinished = true;
	/// <summary>
	/// Seconds shown on the countdown. StartProgressBar resets it to 16 and counts it down.
	/// StartPlayDance reads it to compute the dance finish time.
	/// </summary>
	int totalTime = 15;
	float voteFinishedTime = 0;
	int voteStars = 0;



	GameObject environmentParent;
	public bool isTheraterVideo = true;
	bool initVideoData = false;
	bool hasPlayed = false;
	Coroutine ProgressBarCoro;

	RecordVideoData recordVideoData;

	#region 小姐姐模型数据
	Camera mainCamera;
	GameObject cameraAnimParent;
	/// <summary>
	/// Holds every crew boy and girl plus the main girl and boy. Each dance step sets its animator
	/// parameters on every entry.
	/// </summary>
	List<CCCharacterControl> CrewCharacterControl;
	CCCharacterControl mainGirlCharacter;
	CCCharacterControl mainBoyCharacter;
	GameObject curCurtainParent;
	GameObject curMusicParent;


	//use script to process dance input
	bool isProcessDance = false;
	GameObject curSceneLight;


	#endregion

	#region 动画数据148

	/// <summary>
	/// Non-negative animation blend indices copied from the recording, in play order.
	/// </summary>
	List<int> animIndexList;

	#endregion

	#region 动画中产出的特效数据
	/// <summary>
	/// Timed effects parsed from the recording. Each one fires when the 0.1-second tick counter
	/// reaches its timeIndex.
	/// </summary>
	List<RecordEffectData> effectDataList;
	Transform roseParticle;
	#endregion

	#region MakeUp Morph testData
	bool hasAddMakeupData = false;
	#endregion

	#region play dance control
	Coroutine playDanceCoro;
	bool animIsPlaying = false;
	bool isCameraAnimPlaying = false;
	#endregion


	/// <summary>
	/// Count of 0.1-second ticks since the dance started. StartPlayDanceEffect matches it against
	/// each effect's timeIndex.
	/// </summary>
	int timeRecord = 0;

	#region 销毁特效缓存
	/// <summary>
	/// Spawned effects keyed by name, so a running effect is not spawned twice and the scene light
	/// can be replaced.
	/// </summary>
	Dictionary<string,GameObject> showEffectDic;
	#endregion

	#region 关闭弹窗
	/// <summary>
	/// Kept so CloseVideoPopup starts StopVideoAndBack at most once. StopVideoAndBack clears it on
	/// its last step.
	/// </summary>
	Coroutine closeVideoCoroutine;
	bool isPlayingVideo = false;
	#endregion


	public PartyData gameData
	{
		get 
		{
			return PartyData.Instance;
		}
	}

	[Inject]
	public SoundManager soundManager { get; set; }

	[Inject]
	public  IBackButtonService backButtonService { get; set; }

	[Inject]
	public TabTale.Zenmenia.GameData mGameData { get; set; }

	[Inject]
	public PartyStepControlSignal partyStepSignal { get; set; }

	[Inject]
	public TabTale.Zenmenia.GameRecordStateModel recordStateModel { get; set; }

	[Inject]
	public StoreData storeData { get; set; }

	protected override void OnRegister ()
	{
		base.OnRegister ();

		// Two entry points. playRecordVideoSignal passes JSON plus a random flag, and
		// playRecordVideoByVideoDataSignal passes a ready RecordVideoData.
		gameData.playRecordVideoSignal.AddListener(StartInitVideoData);
		gameData.playRecordVideoByVideoDataSignal.AddListener(InitVideoData);

		SubscribeToBackButtonEvent();

		// The shield and the video container start collapsed to zero scale. InitVideoData and
		// ShowVideoPopupCoro reveal them.
		if(shieldBg != null)
		{
			shieldBg.transform.localScale = Vector3.zero;
		}

		if(showTargetParent != null)
		{
			showTargetParent.transform.localScale = Vector3.zero;
		}

		votingTip.SetActive(false);

		// Every star button shares one handler, which tells the buttons apart by GameObject name.
		foreach(var child in StarButtons)
		{
			child.onClick = StarProcessControl;
		}

		showEffectDic = new Dictionary<string, GameObject>();



	}

	protected override void OnUnRegister ()
	{
		hideTargetParent = null;
		transitionParent = null;
		showTargetParent = null;
		recordUITip = null;
		grayBg = null;

		gameData.curRandomVideoData = null;
		showEffectDic.Clear();

		UnSubscribeFromBackButtonEvent();
		gameData.playRecordVideoSignal.RemoveListener(StartInitVideoData);
		gameData.playRecordVideoByVideoDataSignal.RemoveListener(InitVideoData);

		// The render texture is released on teardown because the record camera draws into it.
		videoRenderTexture.Release();
		videoRenderTexture = null;

		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		base.OnUnRegister ();
	}



	void StarProcessControl(CCButton button) 
	{
		// Maps star button names to a star count: VotingStar0 gives 1, VotingStar1 gives 2 and
		// VotingStar2 gives 3. Any other name does nothing.
		switch(button.name)
		{
		case "VotingStar0":
			
			ProcessStars(1, true);

			break;
		case "VotingStar1":

			ProcessStars(2, true);

			break;
		case "VotingStar2":

			ProcessStars(3, true);

			break;
		}

	}


	public void CloseVideoPopup()
	{
		// The closeVideo guard makes repeated calls, such as a back press and a vote together,
		// start teardown only once. StopVideoAndBack resets the guard.
		if(!closeVideo)
		{
			closeVideo = true;
			if(closeVideoCoroutine == null)
			{
				closeVideoCoroutine = StartCoroutine(StopVideoAndBack());
			}
		}

	}

	/// <summary>
	/// With pIsClicked false, only the star display is redrawn. ShowVideoPopupCoro calls
	/// ProcessStars(0) this way to clear all stars without recording a vote.
	/// </summary>
	private void ProcessStars(int pTapedIndex, bool pIsClicked = false)
	{
		if(pIsClicked)
		{
			if(!haveVote)
			{
				voteFinishedTime = Time.time+3f;
			}

			haveVote = true;
			voteStars = pTapedIndex;
			votingFinished = true;

			if(!(PartyData.Instance.isPlayingRecord))
			{
				topShieldBg.transform.localScale = Vector3.one;
			}
            
			// If the dance has already finished, the vote closes the popup at once. Otherwise
			// StartPlayDance closes it after the dance ends, because haveVote is now true.
			if(!animIsPlaying)
			{
				CloseVideoPopup();
			}
            if (!recordStateModel.GetBool(GuideKey))
            {
                recordStateModel.SetData(GuideKey, true);
            }
            
        }


		votingTip.SetActive(false);
		
		// Empties all three stars first, then fills the first pTapedIndex of them. For example, 2
		// fills stars 0 and 1 and leaves star 2 empty.
		for(int i = 0;i<3;i++)
		{
			votingStars[i].transform.GetChild(0).localScale = Vector3.zero;
		}
		for (int i = 0; i < pTapedIndex; i++) 
		{
			votingStars[i].transform.GetChild(0).localScale = Vector3.one;

		}


	}



	/// <summary>
	/// For a random video, recordVideoData is filled from the cached random recording or a new one.
	/// Otherwise it is parsed from the JSON with LitJson.
	/// </summary>
	void StartInitVideoData(string pVideoJson, bool isRandomVideo)
	{
		if(isRandomVideo)
		{
			CreateRandomVideoData();
		}
		else
		{
			recordVideoData = JsonMapper.ToObject<RecordVideoData>(pVideoJson);
		}
		
		InitVideoData(recordVideoData);
	}

	void InitVideoData(RecordVideoData data)
	{
		// A second request while a video is playing is ignored. isPlayingRecord is cleared only at
		// the end of StopVideoAndBack.
		if (PartyData.Instance.isPlayingRecord)
		{
			return;
		}
		
		transitionParent.transform.localScale = Vector3.one;

		PartyData.Instance.processRecordVideoSignal.Dispatch(true);

		PartyData.Instance.isPlayingRecord = true;

        // Game music is paused for the video. StopVideoAndBack unpauses it.
        soundManager.PauseSoundLayer(SoundLayer.Music);
		
		

		if(videoImage != null)
		{
			InitVideoTexture();
		}
		
		recordVideoData = data;

		// The credit uses the recording's showName, or a random player name when showName is
		// empty. The player's own recording always shows the current character name.
		string playerName =	string.IsNullOrEmpty(data.showName)?PartyData.Instance.GetRandomPlayerName():data.showName;

		if(data.isMy)
		{
			playerName = mGameData.CharacterName;
		}

        randomNameTxt.text = string.Format("{0}{1}", GameLocalization.Get("txt_vote_video_clip_by"), playerName);
		


		if(hideTargetParent != null)
		{
			hideTargetParent.transform.localScale = Vector3.zero;
		}
		
		if(grayBg != null)
		{
			grayBg.transform.localScale = Vector3.zero;
		}
		
		PartyData.Instance.isPlayingRecord = true;

		
		StartCoroutine(ShowVideoPopupCoro());


		
	}


	void InitVideoTexture()
	{
		// Offsets of minus and plus half the size make the rect exactly viewRectSize around its
		// anchor point, for example 500 by 380 when the anchors coincide.
		videoImage.GetComponent<RectTransform>().offsetMin = new Vector2(-viewRectSize.x*0.5f,-viewRectSize.y*0.5f);
		videoImage.GetComponent<RectTransform>().offsetMax = new Vector2(viewRectSize.x*0.5f,viewRectSize.y*0.5f);
		
		
		videoImage.texture = videoRenderTexture;
		
		float viewRectHeight = videoImage.GetComponent<RectTransform>().GetHeight();
		float viewRectWidth = videoImage.GetComponent<RectTransform>().GetWidth();
		
		// Compares the aspect ratio of the texture with that of the rect. If the texture is
		// taller, it is cropped vertically; otherwise it is cropped horizontally. Either way the
		// crop stays centred.
		bool adjustByHeight = videoImage.texture.height/(float)videoImage.texture.width > viewRectHeight/viewRectWidth;
		Rect videoRect = videoImage.uvRect;
		
		if(adjustByHeight)
		{
			// Example: a 1024x1024 texture in a 500x380 rect scales to 500 high at full width. The
			// uv height becomes 380/500 = 0.76, and y becomes 0.24/2 = 0.12, which trims equal
			// bands from top and bottom.
			float scaledHeight = viewRectWidth/videoImage.texture.width*videoImage.texture.height;
			
			videoRect.height = viewRectHeight/scaledHeight;
			videoRect.y = Mathf.Abs(1-videoRect.height)/2;
			
		
		}
		else
		{
			float scaledWidth = viewRectHeight/videoImage.texture.height*videoImage.texture.width;
			
			videoRect.width = viewRectWidth/scaledWidth;
			videoRect.x = Mathf.Abs(1-videoRect.width)/2;
		
			
		}
		
		videoImage.uvRect = videoRect;
		
		videoImage.texture = videoRenderTexture;
		
	}

	IEnumerator StartProgressBar()
	{
		float waitTime = Time.time+1f;
		
		progressFillBar.fillAmount = 0f;

		totalTime = 16;

		SetTimeText(totalTime);
		
		// The fill rate is 1/18.5 per second, so the bar takes about 18.5 seconds of smoothed
		// frame time to fill. The text counts down from 16 once per second, stopping at 0.
		float lerpValue = 	1.0f/(5f+7.0f+2+2+2.5f);
		
		
		// Runs until StartPlayDance or StopVideoAndBack stops it through ProgressBarCoro.
		while(progressFillBar.fillAmount <=1)
		{
			progressFillBar.fillAmount = Mathf.Clamp(progressFillBar.fillAmount + Time.smoothDeltaTime*lerpValue,0f,1f);
			
			if(waitTime<Time.time)
			{
				waitTime = Time.time + 1f;
				
				totalTime = Mathf.Clamp(totalTime-1,0,16);
				SetTimeText(totalTime);
			}
			
			yield return new WaitForEndOfFrame();
		}
		
		totalTime = 0;
		SetTimeText(totalTime);
		
	}

	void SetTimeText(int pTime)
	{

		// Formats seconds as mm:ss, so 16 shows as 00:16.
		TimeSpan timeSpan = TimeSpan.FromSeconds(pTime);

		timeText.text = string.Format("{0:D2}:{1:D2}", timeSpan.Minutes, timeSpan.Seconds);


		// The background bar stays a random 0.05 to 0.2 ahead of the fill and never moves back.
		// For example, a fill of 0.3 plus 0.1 gives 0.4, but if the background is already at 0.45
		// it stays at 0.45. The result is capped at 1.
		float shodowFillValue = progressFillBar.fillAmount  + UnityEngine.Random.Range(0.05f,0.2f);
		
		shodowFillValue = shodowFillValue>progressFillBarBg.fillAmount ?shodowFillValue:progressFillBarBg.fillAmount;
		
		progressFillBarBg.fillAmount  = Mathf.Clamp(shodowFillValue,0,1);

	}

	void CreateRandomVideoData()
	{
		// The random recording is cached on PartyData, so repeated random requests show the same
		// one until OnUnRegister clears the cache.
		if(gameData.curRandomVideoData != null)
		{
			recordVideoData = gameData.curRandomVideoData;
			return;
		}

		gameData.curRandomVideoData = RecordVideoData.CreateRandomVideoData();

		recordVideoData = gameData.curRandomVideoData;


	}

	void InitCameraData()
	{
		// Loads the record camera from Resources and parents it under the environment root. It
		// renders into videoRenderTexture and gets a fixed starting pose, which StartPlayDance
		// restores when the dance ends.
		GameObject curCameraPrefab = (GameObject)Resources.Load("Show/ShowRecordCamera", typeof(GameObject));
		if(curCameraPrefab == null)
		{
			return;
		}
		GameObject curCamera = Instantiate(curCameraPrefab);
		mainCamera = curCamera.GetComponentInChildren<Camera>();
		curCamera.transform.SetParent(environmentParent.transform);
		
		mainCamera.transform.parent.localPosition = new Vector3(-0.0033f,1.296504f,5.730361f);
		mainCamera.transform.parent.localEulerAngles = new Vector3(10f,-180f,0);
		mainCamera.transform.localPosition = Vector3.zero;
		mainCamera.transform.localEulerAngles = new Vector3(-6.712006f,0.00124f,-0.00021f);
		mainCamera.targetTexture = videoRenderTexture;

		// The camera-path prefab is instantiated separately. StartPlayCameraAnim reads its
		// Camera001 and Camera001.Target children each frame.
		GameObject curCameraAnimPrefab = (GameObject)Resources.Load("Show/cameraAnim", typeof(GameObject));
		if(curCameraAnimPrefab == null)
		{
			return;
		}
		cameraAnimParent = Instantiate(curCameraAnimPrefab);
		cameraAnimParent.transform.SetParent(environmentParent.transform);
	}

	void InitCharacterData()
	{
		CrewCharacterControl = new List<CCCharacterControl>();
		int index = 0;
		// Example: with five crew entries, positions 0 and 1 use entries 0–1 and 2–3. Position 2
		// would need entry 5, so the loop stops.
		foreach (var crewPos in PartyData.Instance.crewsPosData) 
		{
			// Each crew position takes a boy/girl pair from consecutive entries; stops once there
			// is no complete pair left, and the grey tint pass and the main couple below still
			// follow.
			if(index*2+1>=recordVideoData.crewCharacterData.Count)
				break;
			Transform targetTransform = new GameObject("crews_").transform;
			targetTransform.position = crewPos;
			CCCharacterSaveData boySaveData = new CCCharacterSaveData(JsonMapper.ToObject(recordVideoData.crewCharacterData[index*2]));
			CCCharacterSaveData girlSaveData = new CCCharacterSaveData( JsonMapper.ToObject(recordVideoData.crewCharacterData[index*2+1]));


			CCCharacterControl boy = CCCharacterControl.CreateCharacter(boySaveData,targetTransform);
			// Crew characters get auto-switching turned off. The main couple below does not get
			// this call.
			boy.Animation.SetAnimatorController("party_boy_animator");
			boy.Animation.SetAutoSwithEnable(false);

			boy.InitShadow();
			CrewCharacterControl.Add(boy);
			
			CCCharacterControl girl = CCCharacterControl.CreateCharacter(girlSaveData,targetTransform);
			girl.Dress.SetMakeup(girlSaveData.m_MakeupData);
			girl.Animation.SetAnimatorController("party_girl_animator");
			girl.Animation.SetAutoSwithEnable(false);
			girl.InitShadow();
			FaceMorphControl.ChangeColor(1, girl.Dress.body);
			
			CrewCharacterControl.Add(girl);
			index++;
			targetTransform.SetParent(environmentParent.transform);
		}

		// The tint runs before the main couple is created, so it darkens the scene models and crew
		// but leaves the main girl and boy untinted.
		SetColorGray();

		CCCharacterSaveData pGirlSaveData = new CCCharacterSaveData(JsonMapper.ToObject(recordVideoData.girlCharacterData));
		CCCharacterSaveData pBoySaveData = new CCCharacterSaveData( JsonMapper.ToObject(recordVideoData.boyCharacterData));
		
		Transform mainCharacterTrans  = new GameObject("maincharacters").transform;
		mainCharacterTrans.position = Vector3.zero;
		mainGirlCharacter = CCCharacterControl.CreateCharacter(pGirlSaveData,mainCharacterTrans);
		mainGirlCharacter.Dress.SetMakeup(pGirlSaveData.m_MakeupData);
		mainGirlCharacter.Animation.SetAnimatorController("party_girl_animator");
		mainGirlCharacter.InitShadow();
		
		mainBoyCharacter = CCCharacterControl.CreateCharacter(pBoySaveData,mainCharacterTrans);
		mainBoyCharacter.Animation.SetAnimatorController("party_boy_animator");
		mainBoyCharacter.InitShadow();
		
		CrewCharacterControl.Add(mainGirlCharacter);
		CrewCharacterControl.Add(mainBoyCharacter);
		
		mainCharacterTrans.SetParent(environmentParent.transform);


	}


	void SetColorGray()
	{
		if(environmentParent == null)
		{
			return;
		}

		// Multiplies every material's _Color under the environment root by 0.7 and forces alpha to
		// 1. For example, (1, 0.5, 0.2, 0.5) becomes (0.7, 0.35, 0.14, 1).
		Renderer[] curRs = environmentParent.GetComponentsInChildren<Renderer>();
		
		// curSceneLight is set by InitSceneModels only if a model name contains dance_light, so
		// that must run first.
		curSceneLight.SetActive(false);
		foreach(var child in curRs)
		{
			Material[] curMs = child.materials;
			
			foreach(var c in curMs)
			{
				if(!c.HasProperty("_Color"))
					continue;
				
				Color originColor = c.GetColor("_Color");
				
				Color pColor = originColor*0.7f;
				pColor.a = 1f;
				c.SetColor("_Color",pColor);
			}
			
			// The edited material array is written back to the renderer.
			child.materials = curMs;
		}
		
		
		
		curSceneLight.SetActive(true);
	}

	void InitSceneModels()
	{
		if(recordVideoData == null)
		{
			return;
		}

		// The base dance_scene is loaded first. Each non-empty sceneModels path is then loaded
		// from Resources, and missing prefabs are skipped.
		GameObject loadObject =  CCLoad.LoadGameObject("dance_scene",environmentParent.transform);

		for(int i = 0;i<recordVideoData.sceneModels.Count;i++)
		{
			if(string.IsNullOrEmpty(recordVideoData.sceneModels[i]))
				continue;

			GameObject curModelPrefab = (GameObject)Resources.Load(recordVideoData.sceneModels[i], typeof(GameObject));
			if(curModelPrefab == null)
			{
				continue;
			}
			GameObject curModel = Instantiate(curModelPrefab);
			curModel.transform.SetParent(environmentParent.transform);

			// The light is found by a case-sensitive name match and the music object by a
			// case-insensitive match on audio. The music methods read their AudioSource from
			// curMusicParent.
			if(curModel.transform.name.Contains("dance_light"))
			{
				curSceneLight = curModel;

			}
			else if(curModel.transform.name.ToLower().Contains("audio"))
			{
				curMusicParent = curModel;
			}
        }
	}

	void InitAnimData()
	{
		animIndexList = new List<int>();
		
		if(recordVideoData == null)
		{
			return;
		}
		
		if(recordVideoData.animOrderIndex==null)
		{
			return;
		}
		
		// Negative indices are dropped, so [2, -1, 4] becomes [2, 4]. Null data or a null order
		// list leaves the list empty.
		for(int i = 0;i<recordVideoData.animOrderIndex.Count;i++)
		{
			if(recordVideoData.animOrderIndex[i]<0)
			{
				continue;
			}
			
			animIndexList.Add(recordVideoData.animOrderIndex[i]);
		}
	}

	void InitDanceEffectData()
	{
		effectDataList = new List<RecordEffectData>();
		
		if (recordVideoData == null || recordVideoData.danceEffectData == null)
		{
			return;
		}
		
		for (int i =0; i < recordVideoData.danceEffectData.Count; i++) 
		{
			if(string.IsNullOrEmpty(recordVideoData.danceEffectData[i]))
				continue;
			// Each entry reads as tick,category,index. For example, "25,3,1" fires category 3,
			// item 1 at tick 25, about 2.5 seconds into the dance. Entries whose fields do not
			// parse as integers are skipped.
			string[] splitValues = recordVideoData.danceEffectData[i].Split(',');
			int timeIndex = -1;
			if(!int.TryParse(splitValues[0],out timeIndex))
				continue;
			
			int category = -1;
			if(!int.TryParse(splitValues[1],out category))
				continue;
			
			int index = -1;
			if (!int.TryParse(splitValues[2],out index))
				continue;
			
			effectDataList.Add(new RecordEffectData(timeIndex,(PartyCategory)category,index));
		}
	}

	void InitMorphData()
	{

	}

	void ProcessMorphDataToCharacter()
	{

	}

	/// <summary>
	/// Only drops references. The scene objects themselves are removed when StopVideoAndBack
	/// destroys environmentParent right after this call.
	/// </summary>
	void ClearVideoData()
	{
		roseParticle = null;
		
		if(effectDataList!=null)
		{
			for(int i = 0;i<effectDataList.Count;i++)
			{
				effectDataList[i] = null;
			}
		}
		
		effectDataList = null;
		animIndexList = null;
		curCurtainParent = null;
		curMusicParent = null;
		mainCamera = null;
		cameraAnimParent = null;
	}


	IEnumerator ShowVideoPopupCoro()
	{
		// Touch stays disabled while the scene is built. HandleBackButtonPress also swallows back
		// presses during this time.
		GameMainController.Instance.SetTouchEnable(false);

		yield return new WaitForEndOfFrame();

		yield return new WaitForEndOfFrame();

		environmentParent = new GameObject("environmentParent_New");
		environmentParent.transform.position = Vector3.zero;
		environmentParent.transform.rotation = Quaternion.identity;
		environmentParent.transform.localScale = Vector3.one;
		
		// Order matters here. Scene models must exist before InitCharacterData, because its tint
		// pass uses curSceneLight and darkens everything already under the root.
		InitCameraData();
		
		InitSceneModels();
		
		InitAnimData();
		
		InitDanceEffectData();

        InitStoreUI();
		
		InitCharacterData();

		// The finished scene is moved 1000 units along x, away from the origin where it was built.
		environmentParent.transform.position = Vector3.right * 1000;

        progressFillBar.fillAmount = 0f;
		
		progressFillBarBg.fillAmount =0f;

		haveVote = false;

		ProcessStars(0);

		VotePanel.SetActive(false);
		yield return new WaitForEndOfFrame();
		showTargetParent.transform.localScale = Vector3.zero;
		
		mainCamera.enabled = false;
		
		replayButton.SetActive(false);
		
		grayBgImage.SetActive(false);
		startPlayButton.SetActive(false);
		
		videoImage.transform.localScale = Vector3.zero;
		
		// The transition container is shown for one frame, then swapped for the video container
		// before the dance starts.
		transitionParent.transform.localScale = Vector3.one;

        yield return new WaitForEndOfFrame();    

        transitionParent.transform.localScale = Vector3.zero;
		showTargetParent.transform.localScale = Vector3.one;
		
		grayBgImage.SetActive(true);
		mainCamera.enabled = true;
		playDanceCoro = StartCoroutine(StartPlayDance());
		
		GameMainController.Instance.SetTouchEnable(true);

	}



	IEnumerator StartPlayDance()
	{
		
		mainCamera.enabled = true;
		
		// The voting tip appears only until the first vote stores GuideKey.
		VotePanel.SetActive(true);
		if (!recordStateModel.GetBool(GuideKey))
        {
            votingTip.SetActive(true);
        }
		else
		{
			votingTip.SetActive(false);
		}
		
		replayButton.SetActive(false);
		
		startPlayButton.SetActive(false);
		
		grayBgImage.SetActive(false);
		
		gameData.canPlayDanceEffect = true;
		
		videoImage.transform.localScale = Vector3.one;
		
		animIsPlaying = true;
		
		timeRecord = 0;
		
		// Started by name so StopCoroutine with the same string can stop it in ReplayVideo and
		// StopVideoAndBack.
		StartCoroutine("StartPlayDanceEffect");
		
		isPlayingVideo = true;
		isCameraAnimPlaying = true;
		
		PlayAnimBgMusic();
		isCameraAnimPlaying = true;
		// A replay during a running dance keeps the existing bar. After a dance ends,
		// ProgressBarCoro is null, so the next run starts a new bar from 16.
		if(ProgressBarCoro==null)
		{
			ProgressBarCoro = StartCoroutine(StartProgressBar());
		}
		
		StartCoroutine(StartPlayCameraAnim(1));
		
		// StartCoroutine runs StartProgressBar up to its first yield, so a new bar has already set
		// totalTime to 16. Started at time 100, the dance then finishes at 116.5.
		float finishTime = Time.time+totalTime+0.5f;
		
		isProcessDance = true;
		

		
		// Each of the first three dance steps triggers PlayDance on every character with that
		// step's blend index. It then waits for the main girl to enter the Blend Tree state and
		// leave it again.
		for(int i = 0;i<3;i++)
		{
			if(animIndexList[i]<0)
			{
				continue;
			}
			
			foreach(var child in CrewCharacterControl)
			{
				child.Animation.animator.SetTrigger("PlayDance");

				child.Animation.animator.SetFloat("Blend",animIndexList[i]);
			}
			
			
			while(!mainGirlCharacter.Animation.animator.GetCurrentAnimatorStateInfo(0).IsName("Blend Tree"))
			{
				yield return new WaitForEndOfFrame();
			}
			
			while(mainGirlCharacter.Animation.animator.GetCurrentAnimatorStateInfo(0).IsName("Blend Tree"))
			{
				yield return new WaitForEndOfFrame();
			}
		}
		
		
		// Holds until the finish time even if the animations end early.
		while(Time.time<finishTime)
		{
			yield return new WaitForEndOfFrame();
		}
		
		StopAnimBgMusic(true);
		
		isCameraAnimPlaying = true;

		if(ProgressBarCoro !=null)
		{
			StopCoroutine(ProgressBarCoro);
			ProgressBarCoro = null;	
			totalTime = 0;

			SetTimeText(totalTime);
		}
		
		// Restores the starting camera pose that InitCameraData set.
		mainCamera.transform.parent.localPosition = new Vector3(-0.0033f,1.296504f,5.730361f);
		mainCamera.transform.parent.localEulerAngles = new Vector3(10f,-180f,0);
		mainCamera.transform.localPosition = Vector3.zero;
		mainCamera.transform.localEulerAngles = new Vector3(-6.712006f,0.00124f,-0.00021f);
		
		// Clearing these flags ends the camera-follow and effect loops on their next check.
		isProcessDance = false;
		
		animIsPlaying = false;
		
		isPlayingVideo = false;
		
		isCameraAnimPlaying = false;
		
		yield return new WaitForEndOfFrame();

		grayBgImage.SetActive(true);
		replayButton.SetActive(true);
		mainCamera.enabled = false;
		
		yield return new WaitForSeconds(0.2f);

		// Closes automatically 0.2 seconds after the end if a vote was already cast. Otherwise the
		// replay button waits.
		if(haveVote)
		{
			CloseVideoPopup();
		}


		
	}

	public void ReplayVideo()
	{
		if( playDanceCoro!= null)
		{
			// The camera coroutines the dance started are left, so a replay runs them in
			// parallel; the effect loop is stopped below so only one ticks.
			StopCoroutine(playDanceCoro);
		}
		StopCoroutine("StartPlayDanceEffect");
		
		// Each replay resets timeRecord to 0 inside StartPlayDance, so the timed effects play
		// again from the start.
		playDanceCoro =StartCoroutine(StartPlayDance());
		
	}


	IEnumerator StartPlayCameraAnim(int pIndex)
	{
		if(cameraAnimParent == null)
		{
			Debug.LogError("cameraAnimParent is null !") ;
			yield break;
		}
		
		Animator curCameraAnimator = cameraAnimParent.GetComponentInChildren<Animator>();
		
		if(curCameraAnimator == null)
		{
			Debug.LogError("cameraAnimator is null !") ;
			yield break;
		}

		int animatorCounter = 0;
		// Counts the non-negative design dance entries over as many slots as there are animation
		// indices. When the count equals PartyData.DanceListCount, the camera01 path uses its long
		// variant.
		for(int i = 0;i<animIndexList.Count;i++)
		{
			if(gameData.designDanceDataArray[i]<0)
			{
				continue;
			}
			
			animatorCounter++;
		}

		string clipName = string.Empty;
		
		// Index 0 plays FreeCamera, 1 plays camera01 and 2 plays End. Any other index leaves the
		// clip empty and exits. StartPlayDance uses index 1.
		switch(pIndex)
		{
		case 0:
		{
			clipName = "FreeCamera";
			
			
		}
			
			break;
		case 1:
		{
			clipName = "camera01";
			if(animatorCounter == PartyData.DanceListCount ) 
				curCameraAnimator.SetBool("longCamera",true);
			else {
				curCameraAnimator.SetBool("longCamera",false);
			}
			
		}
			
			break;
		case 2:
		{
			clipName = "End";		
			
		}
			
			break;
		}

		if(string.IsNullOrEmpty(clipName))
		{
			yield break;
		}
		
		curCameraAnimator.Play(clipName,0,0f);


		Transform pCameraTransform = cameraAnimParent.transform.GetChild(0).Find("Camera001");
		Transform pCameraTargetTransform = cameraAnimParent.transform.GetChild(0).Find("Camera001.Target");


		// Each frame, the render camera copies the animated Camera001 position and aims at
		// Camera001.Target, until isCameraAnimPlaying turns false.
		while(isCameraAnimPlaying)
		{
			mainCamera.transform.position = pCameraTransform.position;
			if(pIndex!=100)
			{
				mainCamera.transform.LookAt(pCameraTargetTransform);
			}
			else
			{

				Vector3 targetPos = pCameraTargetTransform.position;
				Vector3 dir= targetPos - mainCamera.transform.position;
				
				Quaternion rotation = Quaternion.LookRotation(dir);
				mainCamera.transform.rotation =rotation;

			}

			yield return new WaitForEndOfFrame();
		}
		
	}

	IEnumerator StartPlayDanceEffect()
	{
		
		// Clearing the cache lets each effect spawn again on a replay.
		showEffectDic.Clear();
		while(animIsPlaying)
		{
			yield return new WaitForSeconds(0.1f);
			
			timeRecord++;
			
			// Every effect whose timeIndex equals the current tick fires. Several can fire on the
			// same tick.
			for(int i = 0;i<effectDataList.Count;i++)
			{
				if(effectDataList[i].timeIndex == timeRecord)
				{
					OnItemClick(effectDataList[i].category,effectDataList[i].index);
				}
			}
			
		}
		
	}

	void OnItemClick(PartyCategory category,int index)
	{

		string showEffectName = string.Empty;
		
		// Other categories spawn at most one live object per key. For example, category 2, item 3
		// uses effect_2_3 and is skipped while its object still exists.
		if(category!=PartyCategory.SceneLight)
		{
			showEffectName = string.Format("effect_{0}_{1}",(int)category,index);
			
			if(showEffectDic.ContainsKey(showEffectName) && showEffectDic[showEffectName] != null)
			{
				return;
			}
		}
		else
		{
			// Scene lights share the single key Light, so a new light destroys the previous one
			// and only one is shown at a time.
			showEffectName = "Light";
			if(showEffectDic.ContainsKey(showEffectName) && showEffectDic[showEffectName] != null)
			{
				Destroy(showEffectDic[showEffectName]);
			}
		}


		string effectStr = PartyCategoryExtensions.GetItemScenePrefabsName(category,index);

		// Effects are parented under the environment root, so they are destroyed with it.
		GameObject loadObject =  CCLoad.LoadGameObject(effectStr,environmentParent.transform);

		if(loadObject == null)
			return;
		if(!showEffectDic.ContainsKey(showEffectName))
		{
			showEffectDic.Add(showEffectName,loadObject);
		}
		else
		{
			showEffectDic[showEffectName] = loadObject;
		}


		ParticleSystem[] pArray = loadObject.GetComponentsInChildren<ParticleSystem>();

		foreach(var child in pArray)
		{
			child.Play();
		}

		AudioSource audioSource = loadObject.GetComponent<AudioSource>();

		if(audioSource!=null)
		{
			CCSound.Play(loadObject, false);
		}

		PartyEffect pEffect = loadObject.GetComponent<PartyEffect>();

		// Effects marked to follow a character get the main girl's transform as their target.
		if(pEffect !=null && pEffect.flowCharacter)
		{
			pEffect.Flower = mainGirlCharacter.transform;
		}
	}

	IEnumerator StopVideoAndBack()
	{
		// Clears the loop flags before stopping coroutines, so any loop that is still running
		// exits on its next check.
		animIsPlaying = false;
		isCameraAnimPlaying = false;
		recordVideoData = null;
		if(playDanceCoro != null)
			StopCoroutine(playDanceCoro);
		StopCoroutine("StartPlayDanceEffect");
		if(ProgressBarCoro != null)
		{
			StopCoroutine(ProgressBarCoro);
			ProgressBarCoro = null;
		}
		soundManager.UnPauseSoundLayer(SoundLayer.Music);
		soundManager.StopSoundLayer(SoundLayer.Main);
		yield return new WaitForEndOfFrame();
		// Listeners are told that playback has ended before the scene is cleared.
		PartyData.Instance.processRecordVideoSignal.Dispatch(false);
		//computer dance effect will check play video state
		ClearVideoData();
		showTargetParent.transform.localScale = Vector3.zero;
		if(hideTargetParent != null)
		{
			hideTargetParent.transform.localScale = Vector3.one;
		}
		if(grayBg != null)
		{
			grayBg.transform.localScale = Vector3.one;
		}
		if(shieldBg != null)
		{
			shieldBg.transform.localScale = Vector3.zero;
		}
		// Destroying the root removes the camera, scene, characters and effects together.
		Destroy(environmentParent);
		// From here InitVideoData accepts a new video again.
		PartyData.Instance.isPlayingRecord = false;
		hasAddMakeupData = false;
		closeVideo = false;
		timeRecord = 0;
		paused = false;
		Time.timeScale = 1.0f;
		//stop audio
		PauseAnimBgMusic(false);
		StopAnimBgMusic(false);
		soundManager.StopSoundLayer(SoundLayer.Main);
		yield return new WaitForEndOfFrame();
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		// Inside the party scene, closing the video moves the dance flow on to the final score
		// step.
		if(mGameData.CurSceneID == GameSceneID.Party)
		{
			partyStepSignal.Dispatch(DanceStep.ShowFinalScore);
		}
		yield return new WaitForEndOfFrame();
		// Cleared last, so CloseVideoPopup can start a new teardown only after this one has
		// finished.
		if(closeVideoCoroutine != null)
		{
			closeVideoCoroutine = null;
		}
	}

	void PlayAnimBgMusic()
	{
		// Does nothing when sound is off, no audio model was found, or that model has no
		// AudioSource. Otherwise it restarts the track from 0 at full volume.
		if (!CCSound.GetSoundEnable())
		{
			return;
		}
		
		if(curMusicParent == null)
		{
			return;
		}
		
		AudioSource audioSource = curMusicParent.GetComponent<AudioSource>();
		if(audioSource == null)
		{
			return;
		}
		
		audioSource.volume = 1.0f;
		audioSource.time = 0;
		audioSource.Play();
		
	}

	void PauseAnimBgMusic(bool pPause)
	{
		if (!CCSound.GetSoundEnable())
		{
			return;
		}
		
		if(curMusicParent == null)
		{
			return;
		}
		
		if(!isProcessDance)
		{
			return;
		}
		
		AudioSource audioSource = curMusicParent.GetComponent<AudioSource>();
		if(audioSource == null)
		{
			return;
		}
		
		if(pPause)
		{
			audioSource.Pause();
			CCSound.PauseGameObjectSound();
			
		}
		else
		{
			audioSource.Play();
			CCSound.UnPauseGameObjectSound();
		}
	}

	void StopAnimBgMusic(bool pAtOnece = false)
	{
		if (!CCSound.GetSoundEnable())
		{
			return;
		}

		if(curMusicParent == null)
		{
			return;
		}
		
		AudioSource audioSource =curMusicParent.GetComponent<AudioSource>();
		
		if(audioSource == null)
		{
			return;
		}
		
		// A non-immediate stop tweens the volume from 1 to 0 over one second through
		// ChangeAudioVolume, which stops the source when the volume reaches 0.
		if(!pAtOnece)
		{
			LeanTween.value(this.gameObject, 1f,0f,1).setOnUpdate(ChangeAudioVolume);
		}
		else
		{
			
			audioSource.Stop();
		}

	}

	private void ChangeAudioVolume(float pValue)
	{
		if(curMusicParent == null)
		{
			return;
		}
		
		AudioSource audioSource = curMusicParent.GetComponent<AudioSource>();
		
		if(audioSource == null)
		{
			return;
		}
		audioSource.volume = pValue;
		
		if(pValue == 0)
		{
			audioSource.Stop();
		}
	}

	void InitStoreUI()
	{
		// The store UI is collapsed at its local origin. Its RightPoint child and bottomLeftAnchor
		// then set the horizontal centre of the video UI. For example, x values of 4 and -2 put
		// the video at x 1, and its local y is then zeroed.
		storeUIParent.transform.localScale = Vector3.zero;
		storeUIParent.transform.localPosition = Vector3.zero;
		
		
		Transform topRightPointTrans = storeUIParent.transform.Find("RightPoint");
		
		
		Vector3 centerPos = (topRightPointTrans.transform.position + bottomLeftAnchor.transform.position)*0.5f;
		Vector3 vPositionTrans = videoUIParent.transform.position;
		vPositionTrans.x = centerPos.x;
		videoUIParent.transform.position = vPositionTrans;
		
		vPositionTrans = videoUIParent.transform.localPosition;
		vPositionTrans.y = 0f;
		videoUIParent.transform.localPosition = vPositionTrans;
		
		
		
	}


	/// <summary>
	/// add this listener
	/// </summary>
	public void SubscribeToBackButtonEvent(){
		backButtonService.AddListener (this);
	}
	/// <summary>
	/// remove this listener
	/// </summary>
	public void UnSubscribeFromBackButtonEvent(){
		backButtonService.RemoveListener (this);
	}
	/// <summary>
	/// handle the back button press
	/// </summary>
	public bool HandleBackButtonPress(){
		Debug.LogError("-----------back---------");
		// Returning true consumes the press. That happens while touch is disabled during popup
		// setup, and while a video plays, which is then closed. Otherwise false passes the press
		// on.
		if(!GameMainController.Instance.GetTouchEnable())
		{
			return true;
		}

		if (PartyData.Instance.isPlayingRecord)
		{
			CloseVideoPopup();
			return true;
		}

		return false;
	}
}
