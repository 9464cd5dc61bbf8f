using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TabTale.Zenmenia;

/// <summary>
/// Hair salon scene. The bride wears a fake hair while the tools are used one after another, in
/// the scene's order (shampoo, shower, dryer, curler, scissors or bug comb). Each finished step
/// counts once as a hair-do for the achievements, gives its stars and brings out the next tool;
/// after the last the style panel opens, and its first hairstyle takes the fake hair off.
/// </summary>
public class HairSalonSceneManager : CCSceneBase
{
    private const string FakeHairPath = "salon_fake_hair";

    // One tool per step, in the order they are played; only the current one is shown.
    [SerializeField]
    private HairSalonBaseItem[] m_StepTools;
    [SerializeField]
    private HairSalonUIControl m_StylePanel;
    [SerializeField]
    private ParticleSystem m_CompletePS;

    [Inject]
    public HairSalonSwitchAnimationSignal switchAnimation { get; set; }
    [Inject]
    public HairSalonToNextStepSignal toNextStepSignal { get; set; }
    [Inject]
    public HairSalonStepFinish stepFinishSignal { get; set; }
    [Inject]
    public HairSalonPlayCompletePSSignal completePsSignal { get; set; }
    [Inject]
    public HairSalonDyeAnimationSignal dyeAnimationSignal { get; set; }
    [Inject]
    public HairSalonDyeWaterClearSignal dyeWaterClearSignal { get; set; }

    private HairSalonAnimationData m_AnimData;
    private List<HairSalonStepType> m_FinishedSteps = new List<HairSalonStepType>();
    private int m_StepIndex;

    protected override void AddListeners()
    {
        base.AddListeners();
        switchAnimation.AddListener(OnSwitchAnimation);
        toNextStepSignal.AddListener(OnToNextStep);
        completePsSignal.AddListener(OnPlayCompletePS);
        dyeAnimationSignal.AddListener(OnDyeAnimation);
        dyeWaterClearSignal.AddListener(OnDyeWaterClear);
    }

    protected override void RemoveListeners()
    {
        switchAnimation.RemoveListener(OnSwitchAnimation);
        toNextStepSignal.RemoveListener(OnToNextStep);
        completePsSignal.RemoveListener(OnPlayCompletePS);
        dyeAnimationSignal.RemoveListener(OnDyeAnimation);
        dyeWaterClearSignal.RemoveListener(OnDyeWaterClear);
        base.RemoveListeners();
    }

    protected override void Start()
    {
        base.Start();
        CCCharacterControl bride = m_CharacterManager.MainCharacter;
        m_AnimData = new HairSalonAnimationData();
        bride.Animation.SetAnimatorController("hairsalon_animator");
        bride.Animation.SetAnimationData(m_AnimData);
        bride.Animation.SetAutoSwithEnable(true);
        bride.Animation.SwitchAnimation();

        // The tools work on the fake hair, dyed like her own; the real hair and accessory stay
        // hidden until a hairstyle is picked.
        HairSalonData.Instance.Reset(bride.Dress.HairColor);
        bride.Dress.SetObjectEnable(DressCategory.HairFront, false);
        bride.Dress.SetObjectEnable(DressCategory.HairBack, false);
        bride.Dress.SetObjectEnable(DressCategory.HeadDress, false);
        bride.Dress.AddDress(FakeHairPath);
        HairSalonData.Instance.fakeHair = bride.Dress.GetDress(FakeHairPath);
        HairSalonData.Instance.fakeHair.GetComponent<DefaultHairMatCtrl>().InitDefaultHaitMat(bride.Dress.HairColor);

        // A tool wakes, and starts listening, only when its turn comes.
        for (int i = 0; i < m_StepTools.Length; i++)
        {
            m_StepTools[i].gameObject.SetActive(i == 0);
        }
        m_StylePanel.gameObject.SetActive(m_StepTools.Length == 0);
    }

    protected override void PlayEnd()
    {
        // Left before a hairstyle was picked: the real hair comes back.
        CCCharacterControl bride = m_CharacterManager.MainCharacter;
        bride.Dress.RemoveDress(FakeHairPath);
        HairSalonData.Instance.fakeHair = null;
        bride.Dress.SetObjectEnable(DressCategory.HairFront, true);
        bride.Dress.SetObjectEnable(DressCategory.HairBack, true);
        bride.Dress.SetObjectEnable(DressCategory.HeadDress, true);
        base.PlayEnd();
    }

    private void OnSwitchAnimation(CCAnimationData data, bool cross)
    {
        m_CharacterManager.MainCharacter.Animation.SetCrossEnable(cross);
        m_CharacterManager.MainCharacter.Animation.PlayAnimation(data);
    }

    /// <summary>
    /// Tools report their step again on later drag ends, and both the scissors and the bug popup
    /// report CutHair; only the first report of a step counts, and none after the last tool.
    /// </summary>
    private void OnToNextStep(HairSalonStepType step)
    {
        if (m_FinishedSteps.Contains(step) || m_FinishedSteps.Count >= m_StepTools.Length)
            return;
        m_FinishedSteps.Add(step);
        stepFinishSignal.Dispatch(step);
        m_MainController.SetHairSalonAchievements(1);
        GameSignal.Instance.ProcessBarAdd(m_GameData.GetSceneStar(GameSceneID.HairSalon, SceneStarState.Released));
        StartCoroutine(ShowNextStep());
    }

    private IEnumerator ShowNextStep()
    {
        // The finished tool glides home first; touch is off until it is there.
        yield return new WaitForSeconds(1f);
        while (!m_MainController.GetTouchEnable())
            yield return null;

        m_StepTools[m_StepIndex].gameObject.SetActive(false);
        m_StepIndex++;
        if (m_StepIndex < m_StepTools.Length)
            m_StepTools[m_StepIndex].gameObject.SetActive(true);
        else
            m_StylePanel.gameObject.SetActive(true);
    }

    private void OnPlayCompletePS(HairSalonStepType step)
    {
        m_CompletePS.Play();
    }

    /// <summary>
    /// While the dryer is held she blinks; when it is put down she stands again.
    /// </summary>
    private void OnDyeAnimation(int state)
    {
        if (state == 1)
        {
            m_AnimData.skipPos(true);
            OnSwitchAnimation(m_GameData.CA_Salon_Zhayanjing, true);
        }
        else if (state == 3)
        {
            m_AnimData.skipPos(false);
            OnSwitchAnimation(m_GameData.CA_Salon_Standby, true);
        }
    }

    private void OnDyeWaterClear(int index)
    {
        HairSalonData.Instance.fakeHair.GetComponentInChildren<HairSalonDyeWaterHideControl>().hideByIndex(index);
    }
}
