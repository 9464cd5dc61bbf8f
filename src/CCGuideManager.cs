using System.Collections;
using UnityEngine;

/// <summary>
/// Tutorial hand: taps on a point (ShowHandClick) or drags between two points (ShowFinger, Drag).
/// </summary>
public class CCGuideManager : MonoBehaviour
{
    private GameObject m_Hand;
    private CCGuideDrag m_Drag;

    public CCGuideDrag Drag { get { return m_Drag; } }

    public static CCGuideManager Create(Transform parent)
    {
        GameObject go = new GameObject("CCGuideManager");
        go.transform.SetParent(parent, false);
        CCGuideManager guide = go.AddComponent<CCGuideManager>();
        guide.m_Hand = CCLoad.LoadGameObject("guide_hand", go.transform, true);
        guide.m_Drag = guide.m_Hand.AddComponent<CCGuideDrag>();
        guide.m_Hand.SetActive(false);
        return guide;
    }

    /// <summary>
    /// The hand sits on the point and pulses like a tap until it is hidden.
    /// </summary>
    public void ShowHandClick(Vector3 position)
    {
        m_Drag.Stop();
        LeanTween.cancel(m_Hand);
        m_Hand.transform.position = position;
        m_Hand.transform.localScale = Vector3.one;
        m_Hand.SetActive(true);
        LeanTween.scale(m_Hand, Vector3.one * 0.8f, 0.4f).setLoopPingPong();
    }

    public void HideHandClick()
    {
        LeanTween.cancel(m_Hand);
        m_Hand.transform.localScale = Vector3.one;
        m_Hand.SetActive(false);
    }

    /// <summary>
    /// The hand moves from start to end, once or again and again.
    /// </summary>
    public void ShowFinger(Vector3 start, Vector3 end, bool loop)
    {
        HideHandClick();
        m_Hand.SetActive(true);
        m_Drag.Play(start, end, loop);
    }

    public void HideFinger()
    {
        m_Drag.Stop();
        m_Hand.SetActive(false);
    }

    public void Hide()
    {
        HideFinger();
        HideHandClick();
    }
}

/// <summary>
/// Moves the guide hand from a start point to an end point.
/// </summary>
public class CCGuideDrag : MonoBehaviour
{
    private const float MoveTime = 1f;
    private const float PauseTime = 0.5f;

    private Coroutine m_Move;

    public void Play(Vector3 start, Vector3 end, bool loop = true)
    {
        Stop();
        gameObject.SetActive(true);
        m_Move = StartCoroutine(Move(start, end, loop));
    }

    public void Stop()
    {
        if (m_Move != null)
            StopCoroutine(m_Move);
        m_Move = null;
        LeanTween.cancel(gameObject);
    }

    IEnumerator Move(Vector3 start, Vector3 end, bool loop)
    {
        do
        {
            transform.position = start;
            LeanTween.move(gameObject, end, MoveTime).setEase(LeanTweenType.easeInOutQuad);
            yield return new WaitForSeconds(MoveTime + PauseTime);
        } while (loop);
        m_Move = null;
    }
}
