/*
 * Slides a tray panel in and out with LeanTween and hands out its icon slot transforms by index.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpaTrayView : MonoBehaviour {

    [SerializeField]
    private Vector3 m_StartPos;

    [SerializeField]
    private Vector3 m_EndPos;

    [SerializeField]
    private Vector3 m_TartetPos;

    [SerializeField]
    private Transform[] m_IconPosTranses;

    public void Show(Action endAction = null)
    {
        // Show always starts from m_StartPos, while Hide starts wherever the tray currently is.
        transform.localPosition = m_StartPos;
        StopAllCoroutines();
        StartCoroutine(MoveTo(m_TartetPos, endAction));
    }

    public void Hide(Action endAction = null)
    {
        // Stops a pending Show so its end callback does not run after this move.
        StopAllCoroutines();
        StartCoroutine(MoveTo(m_EndPos, endAction));
    }

    private IEnumerator MoveTo(Vector3 pos, Action endAction)
    {
        LeanTween.cancel(gameObject);
        // Half a second per 768 local units: moving 384 units takes 0.5 * 384 / 768 = 0.25 s.
        float time = 0.5f * Vector3.Distance(transform.localPosition, pos) / 768.0f;
        LeanTween.moveLocal(gameObject, pos, time).setEase(LeanTweenType.easeOutQuad);
        // endAction runs after the tween time; a second move started meanwhile cancels both the
        // tween and this callback.
        yield return new WaitForSeconds(time);

        if (endAction != null)
        {
            endAction();
        }
    }

    public Transform GetIconPosTrans(int index)
    {
        // Out-of-range indexes return null instead of throwing.
        if (index >= 0 && index < m_IconPosTranses.Length)
        {
            return m_IconPosTranses[index];
        }
        return null;

    }
}
