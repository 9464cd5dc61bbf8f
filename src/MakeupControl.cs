/*
 * Drives the makeup screen for the main character. Init builds one painting executor per makeup
 * target type and clears the saved makeup. After that, injected signals pick a category and an
 * item, and pass paint strokes and clear requests to the executor for the current category.
 * Changing category swaps the current executor, plays the next scene animation and moves the
 * camera out; changing item paints PaintTexture items at once and moves the camera in. A finished
 * stroke marks the category as valid for the progress value, awards stars once per item name and
 * saves the character's makeup. m_CurrControlExecutor is shared by all handlers and stays null
 * until a category with a known target type is chosen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TabTale.Zenmenia;
using TabTale;

public class MakeupControl : GameView
{
    #region Inspector

    /// <summary>
    /// The head texture is set on the head material in Init; the cheek, lip, eyelid and eyelash
    /// textures are handed to executors as sampler textures in CreateExecutor.
    /// </summary>
    [SerializeField]
    public Texture2D m_DefaultTexture_Head;
    [SerializeField]
    public Texture2D m_DefaultTexture_Cheek;
    [SerializeField]
    public Texture2D m_DefaultTexture_Lip;
    [SerializeField]
    public Texture2D m_DefaultTexture_Eyelid;
    [SerializeField]
    public Texture2D m_DefaultTexture_Painting;
    [SerializeField]
    public Texture2D m_DefaultTexture_Eyelash;

    [SerializeField]
    MakeupGuideControl m_GuideControl;

    #endregion //inspector

    #region Fields

    private CCCharacterAnimation m_CharacterAnim;
    
    /// <summary>
    /// Keyed by target type, so categories that share a target type also share one executor; read
    /// it through ControlExecutorDic, which creates it on first use.
    /// </summary>
    Dictionary<MakeupTargetType, MakeupControlExecutorBase> m_ControlExecutorDic;
    MakeupCategoryTypeData m_CurrCategoryData;
    MakeupItemData m_CurrItemData;

    MakeupControlExecutorBase m_CurrControlExecutor;
    /// <summary>
    /// Set true when a stroke starts and false when a stroke ends or the item changes.
    /// </summary>
    bool m_IsPainting;

    /// <summary>
    /// Category types that have been painted at least once; its count over the category total gives
    /// ValidCateogryProgress.
    /// </summary>
    HashSet<MakeupCategoryType> m_ValidPaintCategories;
    /// <summary>
    /// Item names that have already earned stars; recreated empty in AddListeners, so it starts
    /// over each time listeners are attached.
    /// </summary>
    public List<string> m_MakeupHistory;
    
    CCCharacterMakeupData m_CharacterMakeupData;

    #endregion //fields

    #region Signals and injections

    [Inject]
    public MakeupCategoryChangeSignal categoryChangeSignal {get;set;}

    [Inject]
    public MakeupCategoryItemChangeSignal categoryItemChangeSignal {get;set;}

    [Inject]
    public MakeupPaintSignal paintSignal {get;set;}

    [Inject]
    public MakeupPaintEndSignal paintEndSignal {get;set;}

    [Inject]
    public MakeupClearSignal m_ClearSingal {get;set;}

    [Inject]
    public CCCharacterManager m_CharacterManager {get;set;}

    [Inject]
    public MakeupData m_MakeupData {get;set;}

    [Inject]
    public GameMainController m_MainCtrl {get;set;}

    #endregion //Signals and injections

    #region Override methods

    protected override void AddListeners()
    {
        base.AddListeners();

        categoryChangeSignal.AddListener(OnCategoryChanged);
        categoryItemChangeSignal.AddListener(OnCategoryItemChanged);
        paintSignal.AddListener(OnPaint);
        paintEndSignal.AddListener(OnPaintEnd);
        m_ClearSingal.AddListener(OnClear);

        // OnPaintEnd reads this list, so listeners must be added before any paint-end signal
        // arrives.
        m_MakeupHistory = new List<string>();
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();

        categoryChangeSignal.RemoveListener(OnCategoryChanged);
        categoryItemChangeSignal.RemoveListener(OnCategoryItemChanged);
        paintSignal.RemoveListener(OnPaint);
        paintEndSignal.RemoveListener(OnPaintEnd);
        m_ClearSingal.RemoveListener(OnClear);
    }

    #endregion //override methods

    #region Common methods

    /// <summary>
    /// Reads the main character's dress and animation, so the character manager must already have a
    /// main character.
    /// </summary>
    public void Init()
    {
        m_CharacterMakeupData = m_CharacterManager.MainCharacter.Dress.MakeupData;
        m_CharacterAnim = m_CharacterManager.MainCharacter.Animation;
        CCCharacterBody body = m_CharacterManager.MainCharacter.Dress.body;

        // Init default head texture
        body.m_HeadMeshRenderer.material.SetTexture("_MainTex", m_DefaultTexture_Head);

        // Init executors for each category
        foreach(MakeupCategoryTypeData category in m_MakeupData.CategoryList)
        {
            // The key check lets Init run more than once without rebuilding executors, and a later
            // category with an already-seen target type reuses the first one's executor.
            if (ControlExecutorDic.ContainsKey(category.targetType) == false)
            {
                MakeupControlExecutorBase executorBase = CreateExecutor(category, body);

                if (executorBase != null)
                {
                    ControlExecutorDic.Add(category.targetType, executorBase);
                }
            }
        }

        // Clear character
        m_CharacterMakeupData.Clear();

        // Paint input is ignored until a category is chosen again.
        m_CurrControlExecutor = null;
    }

    /// <summary>
    /// Clears every executor built so far; the saved character makeup data is left as it is.
    /// </summary>
    public void Clear()
    {
        foreach(var executor in ControlExecutorDic.Values)
        {
            executor.Clear();
        }
    }

    #endregion //common methods

    #region Process Methods

    Dictionary<MakeupTargetType, MakeupControlExecutorBase> ControlExecutorDic
    {
        get
        {
            if (m_ControlExecutorDic == null)
            {
                m_ControlExecutorDic = new Dictionary<MakeupTargetType, MakeupControlExecutorBase>();
            }
            return m_ControlExecutorDic;
        }
    }

    /// <summary>
    /// Chooses the target object and paint settings from the target type, then the executor class
    /// from the paint type. Example: an Eyelid category with paintBlendColor true gets a
    /// MakeupControlPaintBlendColor on the head, painting _DetailTex2 through UV2 with the eyelid
    /// sampler, a baked mesh and MixOrigin mode.
    /// </summary>
    MakeupControlExecutorBase CreateExecutor(MakeupCategoryTypeData categoryData, CCCharacterBody body)
    {
        GameObject targetObj = null;
        string shaderProperty = string.Empty;
        Texture2D samplerTexture = null;
        bool useUV2 = false;
        bool bakeMesh = true;
        CCPaintMode mixMode = CCPaintMode.MixOrigin;

        switch(categoryData.targetType)
        {
            case MakeupTargetType.Eyecolor:
                targetObj = body.Eye;
                break;
            case MakeupTargetType.Eyebrow:
                targetObj = body.EyeBlow;
                break;
            case MakeupTargetType.Eyelash:
                targetObj = body.Eyelash;
                // The eyelash is painted without baking the mesh and with NonMixOrigin mixing.
                bakeMesh = false;
                mixMode = CCPaintMode.NonMixOrigin;
                samplerTexture = m_DefaultTexture_Eyelash;
                break;
            case MakeupTargetType.Eyelid:
                targetObj = body.Head;
                shaderProperty = "_DetailTex2";
                samplerTexture = m_DefaultTexture_Eyelid;
                useUV2 = true;
                break;
            case MakeupTargetType.Painting:
                targetObj = body.Head;
                shaderProperty = "_DetailTex1";
                break;
            case MakeupTargetType.Cheek:
                targetObj = body.Head;
                samplerTexture = m_DefaultTexture_Cheek;
                break;
            // Any target type not listed above, lips included, paints the head's _DetailTex1 with
            // the lip sampler.
            default:
                targetObj = body.Head;
                shaderProperty = "_DetailTex1";
                samplerTexture = m_DefaultTexture_Lip;
                break;
        }

        MakeupControlExecutorBase executorBase = null;
        switch(categoryData.paintData.paintType)
        {
            case MakeupPaintType.PaintTexture:
                // The cast assumes PaintTexture categories carry
                // MakeupCategoryPaintData_PaintTexture data.
                MakeupCategoryPaintData_PaintTexture categoryPaintData = (MakeupCategoryPaintData_PaintTexture)(categoryData.paintData);

                if (categoryPaintData.paintBlendColor == true)
                {
                    executorBase = new MakeupControlPaintBlendColor(targetObj, shaderProperty, bakeMesh, samplerTexture, useUV2);
                }
                else
                {
                    executorBase = new MakeupControlPaint(targetObj, shaderProperty, bakeMesh, samplerTexture, useUV2);
                }
                break;

            // Any other paint type gets a texture-change executor, which is given neither the
            // sampler, UV2 nor the bake flag.
            default:
                executorBase = new MakeupControlChange(targetObj, shaderProperty);
                break;
        }

        // Mix mode is set after construction for each executor class alike.
        executorBase.PaintKit.SetMixMode(mixMode);
        return executorBase;
    }

    HashSet<MakeupCategoryType> ValidPaintCategories
    {
        get
        {
            if (m_ValidPaintCategories == null)
            {
                m_ValidPaintCategories = new HashSet<MakeupCategoryType>();
            }
            return m_ValidPaintCategories;
        }
    }

    /// <summary>
    /// Each category type counts once, however many strokes or items it receives.
    /// </summary>
    void AddValidCategory(MakeupCategoryType categoryType)
    {
        if (ValidPaintCategories.Contains(categoryType) == false)
        {
            ValidPaintCategories.Add(categoryType);
        }
    }

    /// <summary>
    /// Fraction of categories painted, capped at 1. Example: 3 valid category types out of 6 listed
    /// categories gives 3 * 1f / 6 = 0.5.
    /// </summary>
    public float ValidCateogryProgress
    {
        get
        {
            float ret = ValidPaintCategories.Count * 1f / m_MakeupData.CategoryList.Count;
            if (ret > 1f)
            {
                ret = 1f;
            }
            return ret;
        }
    }

    #endregion //Process Methods

    #region Event Handlers

    void OnCategoryChanged(MakeupCategoryTypeData data)
    {
        // The same reference returns early, so reselecting a category does not replay the
        // animation or the camera moves.
        if (m_CurrCategoryData == data)
        {
            return;
        }

        m_CurrCategoryData = data;
        m_CurrItemData = null;
        // If the new category's target type has no executor, this stays null and paint signals are
        // ignored.
        m_CurrControlExecutor = null;

        if (m_CurrCategoryData != null)
        {
            if (ControlExecutorDic.ContainsKey(m_CurrCategoryData.targetType))
            {
                m_CurrControlExecutor = ControlExecutorDic[m_CurrCategoryData.targetType];
            }

            // Play animation
            MakeupAnimationData animData = (MakeupAnimationData)m_CharacterAnim.SceneAnimData;
            // forcePlay is false, so nothing restarts when the next animation is already playing.
            PlayCharacterAnimation(animData.GetNextAnimData(), false);
        }

        // Runs for a null category too, so deselecting still turns the character and zooms out.
        MakeCharacterFaceToCamera();
        ZoomCameraToCharacter(false);
    }

    /// <summary>
    /// Expects a category to be chosen first, because m_CurrControlExecutor is called before any
    /// null check.
    /// </summary>
    void OnCategoryItemChanged(MakeupItemData data)
    {
        if (m_CurrItemData == data)
        {
            return;
        }
        m_CurrItemData = data;

        // The executor learns of the new item before PaintDirectly runs below.
        m_CurrControlExecutor.OnCategoryItemChanged(data);

        m_IsPainting = false;

        // With a null item the type stays ChangeTexture and only the zoom-in is left to do.
        MakeupPaintType paintType = MakeupPaintType.ChangeTexture;
        if (m_CurrItemData != null)
        {
            MakeupCategoryTypeData categoryData = m_CurrItemData.belongCategoryData;
            paintType = categoryData.paintData.paintType;

            // PaintTexture items are painted at once and count the category as valid without any
            // stroke.
            if (paintType == MakeupPaintType.PaintTexture)
            {
                categoryData.selectedItemData = m_CurrItemData;
                m_CurrControlExecutor.PaintDirectly();

                AddValidCategory(categoryData.type);
            }

            // Act faces to camera when changing texture category(like color, lip)
            bool faceToCamera = true;
            // Paint data other than PaintTexture always turns the character to the camera.
            if (categoryData.paintData is MakeupCategoryPaintData_PaintTexture)
            {
                MakeupCategoryPaintData_PaintTexture paintTextureData = (MakeupCategoryPaintData_PaintTexture)categoryData.paintData;
                faceToCamera = paintTextureData.faceToCameraWhenPaint;
            }

            if (faceToCamera == true)
            {
                MakeCharacterFaceToCamera();
            }
        }

        ZoomCameraToCharacter(true);
    }

    /// <summary>
    /// Returns early with no current executor; the guide finger stops as soon as the executor
    /// reports that something was painted.
    /// </summary>
    void OnPaint(Vector2 screenPos)
    {
        if (m_CurrControlExecutor == null)
        {
            return;
        }

        if (m_IsPainting == false)
        {
            m_IsPainting = true;
        }

        bool painted = m_CurrControlExecutor.OnPaint(screenPos);
        if (painted == true)
        {
            m_GuideControl.StopFinger();
        }
    }

    /// <summary>
    /// itemName comes from the signal: stars and achievements use it, while the saved makeup uses
    /// m_CurrItemData.
    /// </summary>
    void OnPaintEnd(String itemName)
    {
        if (m_CurrControlExecutor == null)
        {
            return;
        }
        m_IsPainting = false;

        bool painted = m_CurrControlExecutor.OnPaintEnd();
        if (painted == true)
        {
            if (m_CurrCategoryData != null)
            {
                AddValidCategory(m_CurrCategoryData.type);
            }
            // Stars are given only for the first painted stroke of each item name since listeners
            // were added.
            if(!m_MakeupHistory.Contains(itemName))
            {
                m_MakeupHistory.Add(itemName);
                // 25 stays when the drop type is none of Free, Iap or Rv; Iap and Rv both use the
                // RV star value.
                int starValue = 25;
                switch (SceneItemData.Instance.GetDropTypeWithName(itemName))
                {
                    case ButtonDropStarType.Free:
                        starValue = GameData.Instance.GetSceneStar(GameSceneID.MakeUp, SceneStarState.Released);
                        break;
                    case ButtonDropStarType.Iap:
                    case ButtonDropStarType.Rv:
                        starValue = GameData.Instance.GetSceneStar(GameSceneID.MakeUp, SceneStarState.RV);
                        break;
                }
                GameSignal.Instance.ProcessBarAdd(starValue);
            }

            // Save character makeup data
            m_CharacterMakeupData.SetItem(m_CurrItemData.belongCategoryData.type, m_CurrItemData.textureIndex);
            // The dress is saved after every stroke that painted something.
            m_CharacterManager.SaveCharacterDress(m_CharacterManager.MainCharacter);
        }

        // Runs even when the stroke painted nothing.
        m_MainCtrl.SetMakeupAchievements(itemName);
    }

    /// <summary>
    /// Erases the current executor's painting, plays the face effect and removes the saved entry
    /// for the category of the executor's item; a current executor is needed.
    /// </summary>
    void OnClear()
    {
        m_CurrControlExecutor.ClearPatting();
        PlayFaceEffect();

        // Clear character makeup data
        m_CharacterMakeupData.RemoveItem(m_CurrControlExecutor.ItemData.belongCategoryData.type);
        m_CharacterManager.SaveCharacterDress(m_CharacterManager.MainCharacter);
    }

    public void PlayFaceEffect()
    {
        Transform headTransform = m_CharacterManager.MainCharacter.Dress.body.Head.transform;
        GameObject faceEffectObj = CCLoad.LoadGameObject("particle_spa_face", headTransform, true);
        faceEffectObj.transform.localPosition = new Vector3(0f, 1.105f, 0.075f);

        CCSound.Play(GameAudioType.Button_Open);
    }

    /// <summary>
    /// Plays only when forced or when the data differs from the current animation.
    /// </summary>
    void PlayCharacterAnimation(CCAnimationData animData, bool forcePlay = false)
    {
        if (forcePlay == true || animData != m_CharacterAnim.CurrAnimData)
        {
            m_CharacterAnim.PlayAnimation(animData);
        }
    }

    public void MakeCharacterFaceToCamera()
    {
        CCAction.Stop(m_CharacterAnim.gameObject);

        Vector3 dirToCamera = Camera.main.transform.position - m_CharacterAnim.transform.position;
        // Zeroing y keeps the turn about the vertical axis only.
        dirToCamera.y = 0f;
        Quaternion endRot = Quaternion.LookRotation(dirToCamera);

        // Duration scales with the angle: a 90 degree turn takes 90/360 = 0.25 s; under 0.1 degree
        // no tween starts.
        float angle = Quaternion.Angle(m_CharacterAnim.transform.rotation, endRot);
        if (angle > 0.1f)
        {
            LeanTween.rotateY(m_CharacterAnim.gameObject, endRot.eulerAngles.y, angle/360f)
                     .setEase(LeanTweenType.easeOutQuad);
        }
    }

    void ZoomCameraToCharacter(bool zoomIn)
    {
        Transform camTransform = Camera.main.transform;
        
        CCAction.Stop(camTransform.gameObject);

        // Two fixed local positions: the close one for item changes, the farther one for category
        // changes.
        Vector3 localPos = zoomIn ? new Vector3(-0.06f, 1.14f, 0.50f) : new Vector3(-0.10f, 1.16f, 0.74f);
        // Moves at 0.25 units per second: going from the far to the close position covers about
        // 0.244 units, which takes about 0.98 s; under 0.01 units nothing moves.
        float distance = Vector3.Distance(localPos, camTransform.localPosition);
        if (distance > 0.01f)
        {
            LeanTween.moveLocal(camTransform.gameObject, localPos, distance/0.25f)
                     .setEase(LeanTweenType.easeOutQuad);
        }   
    }

    #endregion //event handlers
}
