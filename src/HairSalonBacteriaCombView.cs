/*
 * Implements a comb that finds a bug when held over the water bubbles. Starting a drag plays the
 * item's sound, turns on the character's cross animation, dispatches a salon animation and tells
 * the scene animation data to skip position; ending the drag undoes that skip. During a drag, time
 * accumulates while Trigger stays near paoWaterParent, and looping audio plays. Once one second
 * has built up, the drag stops, the Direr step finish is dispatched and the "HairSalonFindBug"
 * popup opens. After that, hasShowBug blocks detection until the reset signal clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TabTale;
using TabTale.Zenmenia;
public class HairSalonBacteriaCombView : HairSalonBaseItem
{
    public RectTransform paoWaterParent;
    public AudioSource audio;

    /// <summary>
    /// Once set, OnCCDragMove returns before any timing; only ResetShowBug clears it.
    /// </summary>
    private bool hasShowBug;
    /// <summary>
    /// Builds up only while Trigger is over the water and is not cleared on leaving or on drag end,
    /// so separate hovers add up: 0.6 s and then 0.4 s reach the 1 s threshold.
    /// </summary>
    private float showBugtime;
    private float showBugNeedTime = 1;

    [Inject]
    public HairSalonStepFinish stepFinishSignal { get; set; }

    [Inject]
    public CCCharacterManager m_CharacterManager { get; set; }

    [Inject]
    public HairSalonBacteriaCombResetSignal resetSignal { get; set; }

    protected override void AddListeners()
    {
        base.AddListeners();
        resetSignal.AddListener(ResetShowBug);
    }

    protected override void RemoveListeners()
    {
        // Unsubscribes before the base teardown, mirroring AddListeners.
        resetSignal.RemoveListener(ResetShowBug);
        base.RemoveListeners();
    }

    protected override void OnCCDragStart(PointerEventData eventData)
    {
        if (!enableDrag)
            return;
        base.OnCCDragStart(eventData);
        CCSound.Play(m_SoundType);
        m_CharacterManager.MainCharacter.Animation.SetCrossEnable(true);
        switchAnimation.Dispatch(GameData.Instance.CA_Salon_Zhayanjing, true);
        var animData = m_CharacterManager.MainCharacter.Animation.SceneAnimData as HairSalonAnimationData;
        if (animData != null)
            animData.skipPos(true);
    }

    protected override void OnCCDragEnd(PointerEventData eventData)
    {
        base.OnCCDragEnd(eventData);
        var animData = m_CharacterManager.MainCharacter.Animation.SceneAnimData as HairSalonAnimationData;
        if (animData != null)
            animData.skipPos(false);
    }

    protected override void OnCCDragMove(PointerEventData eventData)
    {
        base.OnCCDragMove(eventData);
        if (hasShowBug)
            return;

        
        // Only points within 50 units of the water bubbles pass.
        if (Mathf.Abs(paoWaterParent.position.x - Trigger.position.x) < 50 && Mathf.Abs(paoWaterParent.position.y - Trigger.position.y) < 50)
        {
            showBugtime += Time.deltaTime;
            if (CCSound.GetSoundEnable () && audio != null && !audio.isPlaying) {
                audio.Play ();
            }
            if (showBugtime >= showBugNeedTime)
            {
                // Set before the signal and popup go out, so later move events during this drag
                // return early.
                hasShowBug = true;
                this.StopDrag();
                stepFinishSignal.Dispatch(HairSalonStepType.Direr);
                m_MainCtrl.ShowPopup("HairSalonFindBug");
                // Clearing here means the next detection, after a reset, needs a full second
                // again.
                showBugtime = 0;
            }
        }
    }

    private void stepFinishHandler(HairSalonStepType stepType)
    {
        if (stepType == HairSalonStepType.CutHair)
            enableDrag = false;
    }

    public override void MoveBackFinish()
    {
        base.MoveBackFinish();
        if (dragSp != null)
        {
            // Restores the sprite captured as baseSp in Awake; items without a drag sprite never
            // swapped, so nothing is restored.
            baseImg.sprite = baseSp;
            baseImg.SetNativeSize();
        }
        // Resting angle is 90 degrees; OnBeginDrag tilts it while held.
        transform.localEulerAngles = new Vector3(0, 0, 90);
        m_CharacterManager.MainCharacter.Animation.SetCrossEnable(false);
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        if (dragSp != null)
        {
            baseImg.sprite = dragSp;
            baseImg.SetNativeSize();
        }
        // Uses dragRoatationZ when positive, otherwise 30 degrees.
        transform.localEulerAngles = new Vector3(0, 0, dragRoatationZ > 0 ? dragRoatationZ : 30);
    }

    private void ResetShowBug()
    {
        hasShowBug = false;
    }
}
