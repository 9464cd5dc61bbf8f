/*
 * Plays a speech-bubble sequence as a coroutine: slide in, pop the bubble open, hold it, shrink
 * it, then slide out, with a sound at each step. Start sets the bubble to zero scale so it stays
 * hidden until Show runs. Each wait covers its tween, so the whole sequence lasts 1.0 s plus
 * m_ShowTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TabTale;
using TabTale.Zenmenia;

public class CSTalkControl : MonoBehaviour
{
    [SerializeField]
    GameObject m_Talk;

    [SerializeField]
    float m_ShowTime;

    void Start()
    {
        m_Talk.transform.localScale = Vector3.zero;
    }

    public IEnumerator Show()
    {

        CCSound.Play(GameAudioType.Story_Move);
        CCAction.MoveLocalX(gameObject, 300f, 0.3f, LeanTweenType.linear);
        yield return new WaitForSeconds(0.3f);

        CCSound.Play(GameAudioType.Story_Scale);
        CCAction.ScaleTo(m_Talk, Vector3.one, 0.2f, LeanTweenType.linear).setEase(LeanTweenType.easeOutBack);
        // This wait covers the 0.2 s pop-in plus the hold time. For example, an m_ShowTime of 2
        // waits 2.2 s.
        yield return new WaitForSeconds(m_ShowTime + 0.2f);

        CCSound.Play(GameAudioType.Story_Scale);
        CCAction.ScaleTo(m_Talk, Vector3.zero, 0.2f, LeanTweenType.linear).setEase (LeanTweenType.easeInBack);
        yield return new WaitForSeconds(0.2f);

        CCSound.Play(GameAudioType.Story_Move);
        CCAction.MoveLocalX(gameObject, -100f, 0.3f, LeanTweenType.linear);
        yield return new WaitForSeconds(0.3f);
    }
}
