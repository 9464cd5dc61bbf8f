/*
 * Popup shown when the bug-picking step succeeds. Start copies the main character's back hair look
 * onto the two hair images: it reads the renderer's _Discolor tint, picks one of four hair
 * materials by the dress item's colorIndex, then writes the tint to both images and shows all four
 * bugs. Show and Hide scale and move the panel over half a second. Closing through doneExit sets
 * toNext, so PlayEnd moves on to the cut step with the win animation and effects; the close button
 * closes without that.
 */
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 挑虫子成功
/// </summary>
public class HairSalonFindBugView : CCPopupView
{
    /// <summary>
    /// 角色管理
    /// </summary>
    [Inject]
    public CCCharacterManager m_CharacterManager { get; set; }

    [Inject]
    public HairSalonSwitchAnimationSignal switchAnimation { get; set; }

    [Inject]
    public HairSalonToNextStepSignal toNextStepSignal { get; set; }

    [Inject]
    public HairSalonPlayCompletePSSignal completePsSignal { get; set; }

    [Inject]
    public HairSalonBacteriaCombResetSignal resetSignal { get; set; }


    public RectTransform panel;

    /// <summary>
    /// 头发图 头发1
    /// </summary>
    public Image hair1;

    /// <summary>
    /// 头发图 头发2
    /// </summary>
    public Image hair2;

    public HairSalonBug1View bug1;
    public HairSalonBug1View bug2;
    public HairSalonBug1View bug3;
    public HairSalonBug1View bug4;

    public CCButton closeBtn;

    /// <summary>
    /// 接下来是不是要去下一步骤
    /// </summary>
    private bool toNext = false;

    protected override void Start()
    {
        base.Start();
        CCSound.Play(GameAudioType.Button_Normal);


        var hairItemData = m_CharacterManager.MainCharacter.Dress.GetDressItem(DressCategory.HairBack);
        var hairObj = m_CharacterManager.MainCharacter.Dress.GetDressObject(DressCategory.HairBack);
        var hairRenderer = hairObj.GetComponentInChildren<SkinnedMeshRenderer>(true);
        var itemMaterial = hairRenderer.material;
        Color itemColor = itemMaterial.GetColor("_Discolor");

        // A tint with zero alpha is replaced by transparent white.
        if (itemColor.a == 0)
        {
            itemColor = Color.white;
            itemColor.a = 0.0f;
        }

        //颜色类型 
        if (hairItemData.colorIndex == 4) //有头发 但要染色 1 
        {
            // Both images receive the same loaded material, so the _Discolor writes below land on
            // that one material.
            var tempMaterial = Resources.Load("Hair_1", typeof(Material)) as Material;
            hair1.material = tempMaterial;
            hair2.material = tempMaterial;
            tempMaterial = null;
        }

        if (hairItemData.colorIndex == 19) //2
        {
            var tempMaterial = Resources.Load("Hair_2", typeof(Material)) as Material;
            hair1.material = tempMaterial;
            hair2.material = tempMaterial;
            tempMaterial = null;
        }

        // For colorIndex 20 and 21 the tint read from the hair is dropped and transparent white is
        // used instead.
        if (hairItemData.colorIndex == 20) //3
        {
            var tempMaterial = Resources.Load("Hair_3", typeof(Material)) as Material;
            hair1.material = tempMaterial;
            hair2.material = tempMaterial;
            itemColor = Color.white;
            itemColor.a = 0.0f;
            tempMaterial = null;
        }

        if (hairItemData.colorIndex == 21) //4
        {
            var tempMaterial = Resources.Load("Hair_4", typeof(Material)) as Material;
            hair1.material = tempMaterial;
            hair2.material = tempMaterial;
            itemColor = Color.white;
            itemColor.a = 0.0f;
            tempMaterial = null;
        }

        // When colorIndex matches none of the four cases, the images keep whatever material they
        // already had and only their _Discolor changes.
        hair1.material.SetColor("_Discolor", itemColor);
        hair2.material.SetColor("_Discolor", itemColor);


        bug1.gameObject.SetActive(true);
        bug2.gameObject.SetActive(true);
        bug3.gameObject.SetActive(true);
        bug4.gameObject.SetActive(true);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        closeBtn.onClick += closeHandler;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        toNext = false;
        closeBtn.onClick -= closeHandler;
    }

    #region 显示隐藏控制

    protected override float Show()
    {
        Vector3 targetPos = transform.position;
        // The panel starts at the world origin with zero scale and grows back to its original
        // position; the returned 0.5 matches the tween length.
        transform.position = Vector3.zero;
        transform.localScale = Vector3.zero;
        gameObject.SetActive(true);

        LeanTween.scale(gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack);
        LeanTween.move(gameObject, targetPos, 0.5f).setEase(LeanTweenType.easeInOutSine);

        return 0.5f;
    }

    protected override float Hide()
    {
        LeanTween.scale(gameObject, Vector3.zero, 0.5f).setEase(LeanTweenType.easeInBack);
        LeanTween.move(gameObject, Vector3.zero, 0.5f).setEase(LeanTweenType.easeInOutSine);
        return 0.5f;
    }

    #endregion

    protected override void PlayEnd()
    {
        base.PlayEnd();
        // The hit bug counter is cleared each time the popup finishes closing, whether or not the
        // step advances.
        HairSalonData.Instance.hitBugs = 0;
        if (toNext) //用医生工具 那么多少个虫子都可以结束的时候到下一步
        {
            toNextStepSignal.Dispatch(HairSalonStepType.CutHair);
            switchAnimation.Dispatch(GameData.Instance.CA_Salon_Win, true);
            completePsSignal.Dispatch(HairSalonStepType.CutHair);
        }
    }

    private void closeHandler(CCButton btn)
    {
        ClosePopup();
    }


    public void doneExit()
    {
        // Must be set before ClosePopup so PlayEnd sees it when the close finishes.
        toNext = true;
        ClosePopup();
    }

    /// <summary>
    /// 关闭前的事件
    /// </summary>
    public override void OnDelayClose()
    {
        // The reset signal goes out before the base close logic runs.
        resetSignal.Dispatch();
        base.OnDelayClose();
    }
}
