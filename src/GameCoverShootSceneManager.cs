/*
 * Runs the cover photo shoot: Start shrinks and places the bride and a loaded groom, swaps the
 * bride's shadow for one that follows her main bone, and collects the photo views keyed by
 * PhotoID. Each shot flashes the screen and captures into the next view in the cycle 01, 02, 03,
 * then 01 again. The third shot opens the result popup. PlayEnd undoes the bride's start-time
 * changes and deletes the saved photos.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class GameCoverShootSceneManager : CCSceneBase
{
	private static GameCoverShootSceneManager _this;

	#region Inject
	[Inject]
	public CSRestartSingal m_RestartSingal { get; set; }
	[Inject]
	public CSStartSelectedSingal m_SelectedSingal { get; set; } 
	/// <summary>
	/// Each listener added here is removed in RemoveListeners, so the two methods must stay matched
	/// when a signal is added.
	/// </summary>
	protected override void AddListeners()
	{
		base.AddListeners();
		m_RestartSingal.AddListener(RestartScene);
		m_SelectedSingal.AddListener(SetPhotoCover);
	}
	protected override void RemoveListeners()
	{
		base.RemoveListeners();
		m_RestartSingal.RemoveListener(RestartScene);
		m_SelectedSingal.RemoveListener(SetPhotoCover);
	}
	#endregion

	public static GameCoverShootSceneManager Instance { get { return _this; } }

	[SerializeField]
	private CSTalkControl m_Talk;
	[SerializeField]
	private RectTransform m_Camera_White;

	private string m_SavePath;
    private Dictionary<CoverPhotoID, CoverShootPhotoView> m_ShotViewDict;
	private CoverShootPhotoView m_CurShootView;

	private CSCameraControl m_CameraControl;
    
    [SerializeField]
    private GameObject m_CameraEffect;
    [SerializeField]
    private GameObject m_ShotButton;
    [SerializeField]
    private GameObject m_3DScene;

    private SceneProcessData<CoverPhotoID> m_SceneProcessData;
	private bool canPlayPose;
	List<CCAnimationData> m_PoseData;

    GameShadow gril_shadow;
	/// <summary>
	/// Instance is set only here, so it stays null until Start runs. Multi-touch is turned off for
	/// the scene and turned back on in PlayEnd.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		_this = this;
		Input.multiTouchEnabled = false;
		m_SceneProcessData = new SceneProcessData<CoverPhotoID>();
		m_CharacterManager.MainCharacter.Animation.SetAnimatorController("PartyEntrance_Girl_animator");
		canPlayPose = false;

        GameObject boy = new GameObject("boy");
        CCCharacterControl character = m_CharacterManager.LoadCharacter(GameCharacterID.Boy,boy.transform);
        character.Animation.SetAnimatorController("PartyEntrance_Boy_animator");
        character.InitShadow();
        character.Shadow.OffsetY = 0f;

        character.Animation.PlayAnimation(m_GameData.CA_Entrance_Girl_07);
		m_CharacterManager.MainCharacter.Animation.PlayAnimation(m_GameData.CA_Entrance_Girl_07);

        // PlayEnd resets the bride's scale and the manager's Z, but not the boy object's.
        m_CharacterManager.MainCharacter.transform.localScale = Vector3.one * 0.6f;
        boy.transform.localScale = Vector3.one * 0.6f;
        m_CharacterManager.transform.SetLocal_Z(1.593f);
        boy.transform.SetLocal_Z(1.593f);
        // The built-in shadow is hidden and replaced by one that tracks the main bone with followY
        // off; PlayEnd destroys it and shows the original again.
        m_CharacterManager.MainCharacter.Shadow.gameObject.SetActive(false);
        gril_shadow = GameShadow.Create(m_CharacterManager.MainCharacter.transform, m_CharacterManager.MainCharacter.transform.parent);
        gril_shadow.name = "Shadow";
        gril_shadow.SetScale(new Vector3(2f, 1f, 3f));
        gril_shadow.ResetRootOffset();
        gril_shadow.SetFollowRootTrans(m_CharacterManager.MainCharacter.Bone.MainBone.transform);
        gril_shadow.RootOffset = new Vector3(0.02f, 0f, 0f);
        gril_shadow.followY = false;

        m_CameraControl = GetComponentInChildren<CSCameraControl>();
        m_ShotViewDict = new Dictionary<CoverPhotoID, CoverShootPhotoView>();
        var photos = GetComponentsInChildren<CoverShootPhotoView>();
        foreach(var p in photos)
        {
            // Dictionary.Add throws on a duplicate PhotoID, and later lookups expect views for
            // Cover_01, 02 and 03.
            m_ShotViewDict.Add(p.PhotoID, p);
        }
        m_ShotViewDict[CoverPhotoID.CS_Cover_01].SetSelectedEnable(true);
		GetComponentInChildren<CSCameraControl>().Init();
	}

	public override void OnLoadingFinished()
	{
		base.OnLoadingFinished();
		if(!m_SceneLocked)
		{
			m_MainController.ShowPopup("cover_start");
		}
	}

	protected override void PlayEnd()
	{
        Destroy(gril_shadow.gameObject);
        base.PlayEnd();
        DeleteTempFile();

        m_CharacterManager.MainCharacter.Dress.SetObjectEnable(DressCategory.Bouquets, true);
        m_CharacterManager.MainCharacter.transform.localScale = Vector3.one;
        m_CharacterManager.MainCharacter.Shadow.gameObject.SetActive(true);
        m_CharacterManager.transform.SetLocal_Z(0f);
        Input.multiTouchEnabled = true;
    }

    protected override void OnButtonClick(CCButton button)
    {
        base.OnButtonClick(button);
        switch (button.ButtonID)
        {
            case GameButtonID.Photo_Photoshot:


                StartCoroutine(PhotoShot());

                break;
        }
    }
    /// <summary>
    /// The white overlay fades in and out over 0.1 s each. Touch is turned off, and the next view
    /// in the cycle becomes current before capture. After the capture, shots 1 and 2 move the
    /// camera to positions 1 and 2, and shot 3 hides the shot button, opens the result popup and
    /// clears canPlayPose.
    /// </summary>
    IEnumerator PhotoShot()
    {
        m_CameraEffect.SetActive(false);
        m_MainController.SetTouchEnable(false);
        LeanTween.color(m_Camera_White, Color.white, 0.1f);
        yield return new WaitForSeconds(0.1f);
        LeanTween.color(m_Camera_White, new Color(1, 1, 1, 0), 0.1f);
        yield return new WaitForSeconds(0.1f);

        if (m_CurShootView != null)
        {
            m_CurShootView.SetSelectedEnable(false);
        }


        m_CurShootView = GetNextShootView();
        yield return StartCoroutine(m_CurShootView.TakeShoot());
        m_CameraEffect.SetActive(true);
        if (m_CurShootView.PhotoID == CoverPhotoID.CS_Cover_01)
        {
            m_CameraControl.MoveIn(1);
        }
        else if (m_CurShootView.PhotoID == CoverPhotoID.CS_Cover_02)
        {
            m_CameraControl.MoveIn(2);
        }
        if (m_CurShootView.PhotoID == CoverPhotoID.CS_Cover_03)
        {
            m_ShotButton.SetActive(false);
            m_MainController.ShowPopup("cover_result");
            canPlayPose = false;
        }
        // m_CurShootView already holds the new shot, so after Cover_03 this highlights Cover_01.
        m_SceneProcessData.AddFinished(m_CurShootView.PhotoID);
        GetNextShootView().SetSelectedEnable(true);
    }

    /// <summary>
    /// A null view means no shot has been taken yet; Cover_03 and any other later ID wrap to
    /// Cover_01.
    /// </summary>
    private CoverShootPhotoView GetNextShootView()
    {
        if(m_CurShootView == null)
        {
            return m_ShotViewDict[CoverPhotoID.CS_Cover_01];
        }
        switch (m_CurShootView.PhotoID)
        {
			case CoverPhotoID.CS_Cover_01:return m_ShotViewDict[CoverPhotoID.CS_Cover_02];
			case CoverPhotoID.CS_Cover_02:return m_ShotViewDict[CoverPhotoID.CS_Cover_03];
            default:return m_ShotViewDict[CoverPhotoID.CS_Cover_01];
        }
    }

    public string GetPhotoPath(CoverPhotoID ID)
    {
        return m_ShotViewDict[ID].SavePath;
    }

    public Sprite GetPhotoSprite(CoverPhotoID ID)
    {
        return m_ShotViewDict[ID].Photo.sprite;
    }

    /// <summary>
    /// Keeps m_CurShootView, so the next shot continues the current cycle.
    /// </summary>
    private void RestartScene()
    {
        DeleteTempFile();
        foreach(var photo in m_ShotViewDict)
        {
            photo.Value.Photo.gameObject.SetActive(false);
        }
        m_CameraControl.MoveIn(0);
        m_MainController.ShowPopup("cover_start");
    }

    /// <summary>
    /// Only existing files are deleted, so repeat calls skip paths that are already gone.
    /// </summary>
    private void DeleteTempFile()
    {
        foreach (var photo in m_ShotViewDict)
        {
            if (File.Exists(photo.Value.SavePath))
            {
                File.Delete(photo.Value.SavePath);
            }
        }
    }

    /// <summary>
    /// The ID is not read; it only allows poses and shows the talk after 0.6 s.
    /// </summary>
    private void SetPhotoCover(CoverPhotoID ID)
    {
		canPlayPose = true;
        StartCoroutine(ShowButton());
    }

    /// <summary>
    /// The lock state is refreshed after every popup; closing the store while the scene is unlocked
    /// reopens the start popup.
    /// </summary>
    protected override void OnPopupClosed(string popupkey)
    {
        base.OnPopupClosed(popupkey);
        m_SceneLocked = m_StoreData.IsCurSceneLock;
        if (popupkey == "store" && !m_SceneLocked)
        {
            m_MainController.ShowPopup("cover_start");
        }

    }

	IEnumerator ShowButton() 
	{
			yield return new WaitForSeconds(0.6f);
			yield return StartCoroutine(m_Talk.Show());
	}
	public void OnPlayAnimation (CCAnimationData data) {
	}
}
