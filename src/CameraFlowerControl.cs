/*
 * Drives the main camera along an animated path. An Animation on this object moves m_MoveTrans,
 * which is turned to face m_LookTrans each step, and the main camera copies its local position and
 * world rotation. PlayAnimation starts the frame-stepped PlayByFrame and replaces any run already
 * going. Play is a time-based variant that callers can yield on, and Stop halts only the coroutine
 * that PlayAnimation started.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraFlowerControl : MonoBehaviour
{
    [SerializeField]
    private Transform m_MoveTrans;

    [SerializeField]
    private Transform m_LookTrans;

    /// <summary>
    /// Length of the default clip, read in Start; it stays 0 if queried before Start runs.
    /// </summary>
    float m_length;

    public float Length { get { return m_length; } }

    /// <summary>
    /// Handle of the run started by PlayAnimation, kept so that a new run or Stop can cancel it.
    /// </summary>
    Coroutine m_PlayCoroutine;
    void Start()
    {
        m_length = GetComponent<Animation>().clip.length;
    }
    public void PlayAnimation()
    {
        if (m_PlayCoroutine != null)
        {
            StopCoroutine(m_PlayCoroutine);
        }
        m_PlayCoroutine = StartCoroutine(PlayByFrame());
    }
    public IEnumerator Play(string aniName = "")
    {
        var animation = GetComponent<Animation>();
        if (aniName == string.Empty)
        {
            animation.Play();
        }
        else
        {
            animation.Play(aniName);
        }
        // When no name is given, the length is looked up under the default clip's name, which
        // matches the clip that animation.Play() started.
        var aniLen = CCTool.GetAnimLength(gameObject, aniName == string.Empty ? animation.clip.name : aniName);
        float timeStamp = Time.time;
        // Follows the animation by wall time, and the run ends early without error once either
        // transform is destroyed or unset.
        while (Time.time - timeStamp <= aniLen)
        {
            if (m_MoveTrans == null || m_LookTrans == null)
            {
                yield break;
            }
            m_MoveTrans.LookAt(m_LookTrans.position);
            Camera.main.transform.localPosition = m_MoveTrans.localPosition;
            Camera.main.transform.eulerAngles = m_MoveTrans.eulerAngles;
            yield return new WaitForEndOfFrame();
        }
    }

    public IEnumerator PlayByFrame(string aniName = "")
    {
        var animation = GetComponent<Animation>();
        AnimationClip clip;
        if (aniName == string.Empty)
        {
            clip = animation.clip;
        }
        else
        {
            clip = animation.GetClip(aniName);
        }
        if (clip != null)
        {
            var aniLen = CCTool.GetAnimLength(gameObject, clip.name);
            var curFrame = 0;
            // Steps at a fixed 30 samples per second of clip, whatever the real frame rate: a 2.5
            // s clip gives 75 steps, and step 30 samples at 30/75*2.5 = 1 s.
            var totalFrame = (int)(aniLen * 30);
            while (curFrame < totalFrame)
            {
                // While time is frozen the loop waits without advancing, so pausing the game holds
                // the camera in place.
                if (Time.timeScale == 0)
                {
                    yield return new WaitForEndOfFrame();
                    continue;
                }
                curFrame++;
                clip.SampleAnimation(gameObject, curFrame / (float)totalFrame * aniLen);
                clip.SampleAnimation(gameObject, curFrame / (float)totalFrame * aniLen);
                m_MoveTrans.LookAt(m_LookTrans.position);
                Camera.main.transform.localPosition = m_MoveTrans.localPosition;
                Camera.main.transform.eulerAngles = m_MoveTrans.eulerAngles;
                yield return new WaitForEndOfFrame();
            }
        }
    }

    public void Stop()
    {
        if (m_PlayCoroutine != null)
        {
            StopCoroutine(m_PlayCoroutine);
        }
    }
}
