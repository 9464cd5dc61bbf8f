using System;
using UnityEngine;

/// <summary>
/// Plays the character's animations on its Animator, with the sound of each clip. With auto switch
/// on, a clip that has played once is followed by the scene's next idle clip.
/// </summary>
public class CCCharacterAnimation : MonoBehaviour
{
    public Animator animator;

    /// <summary>
    /// Called when a clip that plays once has finished.
    /// </summary>
    public Action<CCAnimationData> m_OnFinishAnimation;

    private ISceneAnimationData m_SceneAnimData;
    private CCAnimationData m_CurrAnimData;
    private bool m_AutoSwitch;
    private bool m_CrossEnable;
    private bool m_Finished;

    private const float CrossTime = 0.2f;

    public ISceneAnimationData SceneAnimData { get { return m_SceneAnimData; } }
    public CCAnimationData CurrAnimData { get { return m_CurrAnimData; } }

    private void Awake()
    {
        animator = GetComponentInChildren<Animator>();
    }

    public void SetAnimatorController(string name)
    {
        animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>(name);
    }

    public void SetAnimationData(ISceneAnimationData data)
    {
        m_SceneAnimData = data;
    }

    public void SetAutoSwithEnable(bool enable)
    {
        m_AutoSwitch = enable;
    }

    /// <summary>
    /// Cross-fade into the next clip instead of cutting to it.
    /// </summary>
    public void SetCrossEnable(bool enable)
    {
        m_CrossEnable = enable;
    }

    /// <summary>
    /// Plays the scene's next idle clip.
    /// </summary>
    public void SwitchAnimation()
    {
        if (m_SceneAnimData != null)
            PlayAnimation(m_SceneAnimData.GetNextAnimData());
    }

    public void PlayTouch(CharacterPart part)
    {
        if (m_SceneAnimData != null)
            PlayAnimation(m_SceneAnimData.GetTouchData(part));
    }

    public void PlayAnimation(string animName)
    {
        PlayAnimation(new CCAnimationData(animName));
    }

    public void PlayAnimation(CCAnimationData data)
    {
        if (data == null)
            return;
        m_CurrAnimData = data;
        m_Finished = false;
        if (m_CrossEnable)
            animator.CrossFade(data.AnimName, CrossTime, 0, 0f);
        else
            animator.Play(data.AnimName, 0, 0f);
        if (!string.IsNullOrEmpty(data.Audio))
            CCSound.Play(gameObject, data.Audio, data.mWrapMode == WrapMode.Loop);
    }

    /// <summary>
    /// Stops the sound of the current clip.
    /// </summary>
    public void SetStopSound()
    {
        CCSound.Stop(gameObject);
    }

    private void Update()
    {
        if (m_CurrAnimData == null || m_Finished || m_CurrAnimData.mWrapMode == WrapMode.Loop)
            return;
        AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
        if (!info.IsName(m_CurrAnimData.AnimName) || info.normalizedTime < 1f)
            return;
        m_Finished = true;
        CCAnimationData finished = m_CurrAnimData;
        if (m_OnFinishAnimation != null)
            m_OnFinishAnimation(finished);
        if (m_AutoSwitch && m_CurrAnimData == finished)
            SwitchAnimation();
    }
}
