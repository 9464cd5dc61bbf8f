/*
 * Lets a UI icon be dragged and dropped in two phases. In Paste state, releasing it slides it to a
 * point SpaData picks near the drop spot, moves it under the plant control's parent and raises
 * onPasteFinished. After PrepareRemove it blinks, and releasing it slides it back into a tray
 * slot, shrinks it and raises onRemoveFinished. Each slide puts the icon in Freeze state, which
 * ignores pointer input, and only PrepareRemove brings it out again. Pressing also closes the
 * character's eyes, turns it to the camera and sets SpaData's drag and paste-mask flags.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections;
using System.Collections.Generic;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SpaPasteButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public Action<SpaPasteButton> onPasteFinished;

    public Action<SpaPasteButton> onRemoveFinished;

    [SerializeField]
    private float m_TargetScale = 1.0f;
    [SerializeField]
    private float m_TrayScale = 0.6f;
    [SerializeField]
    private float m_DragScale = 1.1f;
    [SerializeField]
    private float m_AutoMoveSpeed = 1.0f;
    [SerializeField]
    private Image m_IconImage;

    /// <summary>
    /// Starts as Paste and becomes Freeze after any release, so the icon can be handled once per
    /// PrepareRemove call.
    /// </summary>
    private Status m_Status;
    private SpaPlantControl m_PlantControl;
    /// <summary>
    /// Parent captured at Start; Paste returns the icon here before reading its local position.
    /// </summary>
    private Transform m_OriginParent;
    private Transform m_TrayPosTrans;
    /// <summary>
    /// Blink coroutine started by PrepareRemove; Remove stops it and re-shows the icon.
    /// </summary>
    private Coroutine m_WaitCoroutine;

    void Start()
    {
        m_Status = Status.Paste;
        m_OriginParent = transform.parent;
        m_PlantControl = GetComponentInParent<SpaPlantControl>();
    }

    #region IPointerDownHandler implementation
    public void OnPointerDown (PointerEventData eventData)
    {
        if (!CanTouch)
        {
            return;
        }
        transform.localScale = Vector3.one * m_DragScale;
        SpaData.CharacterControl.SetEyeOpenEnable(false);
        SpaData.CharacterControl.FaceToCamera();
        SpaData.Instance.canDrag = false;
        SpaData.Instance.isPasteMask = true;
    }
    #endregion

    #region IPointerUpHandler implementation
    public void OnPointerUp (PointerEventData eventData)
    {
        if (!CanTouch)
        {
            return;
        }
        switch (m_Status)
        {
        case Status.Paste:
            StartCoroutine(Paste());
            break;
        case Status.Remove:
            StartCoroutine(Remove());
            break;
        default:
            break;
        }
    }
    #endregion

    #region IDragHandler implementation

    public void OnDrag(PointerEventData eventData)
    {
        if (!CanTouch)
        {
            return;
        }
        transform.position = CCTool.GetScreenToUIWorldPos(eventData.position);
    }

    #endregion

    private bool CanTouch
    {
        get { return m_Status != Status.Freeze; }
    }

    private IEnumerator MoveIconTo(Vector3 pos)
    {
        LeanTween.cancel(gameObject);
        // Duration scales with distance: 400 local units at speed 1 gives 400 * 0.001 / 1 = 0.4 s.
        float time = Vector3.Distance(transform.localPosition, pos) * 0.001f / m_AutoMoveSpeed;
        LeanTween.moveLocal(gameObject, pos, time).setEase(LeanTweenType.easeInOutQuad);
        // Waiting the same time lets callers yield on this coroutine until the tween ends.
        yield return new WaitForSeconds(time);
    }

    private IEnumerator Paste()
    {
        m_Status = Status.Freeze;
        transform.SetParent(m_OriginParent);

        Vector3 pos = SpaData.Instance.GetCucumberNearPos(transform.localPosition);
        yield return StartCoroutine(MoveIconTo(pos));

        // SetParent keeps the world position, so the icon stays where the tween left it.
        transform.SetParent(m_PlantControl.transform.parent);
        transform.localScale =   Vector3.one * m_TargetScale;

        if (onPasteFinished != null)
        {
            onPasteFinished(this);
        }
    }

    private IEnumerator Remove()
    {
        // The blink may have left the image disabled, so it is re-enabled after stopping.
        if (m_Status == Status.Remove && m_WaitCoroutine != null)
        {
            StopCoroutine(m_WaitCoroutine);
            m_WaitCoroutine = null;
            m_IconImage.enabled = true;
        }

        m_Status = Status.Freeze;
        transform.SetParent(m_TrayPosTrans);
        yield return StartCoroutine(MoveIconTo(Vector3.zero));
        transform.localScale = Vector3.one * m_TrayScale;

        if (onRemoveFinished != null)
        {
            onRemoveFinished(this);
        }
    }

    public void PrepareRemove(Transform posTrans)
    {
        m_TrayPosTrans = posTrans;
        m_Status = Status.Remove;
        m_WaitCoroutine = StartCoroutine(PromptForRemove());
    }

    private IEnumerator PromptForRemove()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            m_IconImage.enabled = !m_IconImage.enabled;
        }
    }

    private enum Status
    {
        Paste,
        Remove,
        Freeze,
    }
}
