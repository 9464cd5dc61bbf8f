using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A drag button inside a scrolling list. The first move of a drag decides what it is: along the
/// list it scrolls the list, across it lifts the button out (OnStartDarg) and drags it.
/// </summary>
public class CCScrollDragButton : CCDragButton
{
    /// <summary>
    /// Off: every drag scrolls the list.
    /// </summary>
    public bool m_EnableMove = true;
    /// <summary>
    /// Off: a lifted button stays where it was lifted.
    /// </summary>
    public bool m_EnableSetPos = true;
    /// <summary>
    /// The direction that lifts the button out; the other one scrolls.
    /// </summary>
    public DragMoveType m_DefaultDragType = DragMoveType.Horizontal;

    protected CCScrollControl m_ScrollView;
    /// <summary>
    /// Where a subclass that re-parents the lifted part puts it back.
    /// </summary>
    protected Transform m_StartParent;
    /// <summary>
    /// The part that is lifted and keeps its place in the list (the button itself by default).
    /// </summary>
    protected Transform m_DragTransform;
    protected Vector2 DragStartPos;
    protected int startSiblingIndex;

    public DragMoveType CurMoveType { get; protected set; }

    protected override void Awake()
    {
        base.Awake();
        m_DragTransform = transform;
    }

    /// <summary>
    /// Called once when the button is lifted out of the list.
    /// </summary>
    protected virtual void OnStartDarg()
    {
    }

    /// <summary>
    /// The main direction of the move from start to end; None while it has not moved.
    /// </summary>
    protected DragMoveType GetMoveType(Vector2 start, Vector2 end)
    {
        Vector2 delta = end - start;
        if (delta == Vector2.zero)
            return DragMoveType.None;
        return Mathf.Abs(delta.x) > Mathf.Abs(delta.y) ? DragMoveType.Horizontal : DragMoveType.Vertical;
    }

    protected void InitStatus()
    {
        CurMoveType = DragMoveType.None;
        InDrag = false;
    }

    protected override void OnCCDragStart(PointerEventData eventData)
    {
        base.OnCCDragStart(eventData);
        // The list is looked up when a drag starts, once the button sits in it.
        m_ScrollView = GetComponentInParent<CCScrollControl>();
        CurMoveType = DragMoveType.None;
        DragStartPos = eventData.position;
        startSiblingIndex = m_DragTransform.GetSiblingIndex();
    }

    protected override void OnCCDragMove(PointerEventData eventData)
    {
        if (InMoveBack) return;
        if (!InDrag) return;

        if (!m_EnableMove || m_ScrollView == null)
        {
            if (m_ScrollView != null)
                m_ScrollView.OnDrag(eventData);
            else if (m_EnableMove)
                base.OnCCDragMove(eventData);
            return;
        }

        if (CurMoveType == DragMoveType.None)
        {
            CurMoveType = GetMoveType(DragStartPos, eventData.position);
            if (CurMoveType == DragMoveType.None)
                return;
            if (CurMoveType == m_DefaultDragType)
            {
                OnStartDarg();
            }
            else
            {
                m_ScrollView.OnDragStart(eventData);
            }
        }
        else if (CurMoveType == m_DefaultDragType)
        {
            if (m_EnableSetPos)
                base.OnCCDragMove(eventData);
        }
        else
        {
            m_ScrollView.OnDrag(eventData);
        }
    }

    protected override void OnCCDragEnd(PointerEventData eventData)
    {
        if (m_ScrollView != null && (!m_EnableMove || (CurMoveType != DragMoveType.None && CurMoveType != m_DefaultDragType)))
        {
            m_ScrollView.OnDragEnd(eventData);
        }
        base.OnCCDragEnd(eventData);
    }

    public override void MoveBackFinish()
    {
        CurMoveType = DragMoveType.None;
        base.MoveBackFinish();
    }
}
