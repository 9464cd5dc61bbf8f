using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A scrolling list: a ScrollRect whose content is a GridLayoutGroup of buttons. Buttons in the
/// list hand their drags to it while they scroll (see CCScrollDragButton).
/// </summary>
public class CCScrollControl : MonoBehaviour
{
    [SerializeField]
    private GridLayoutGroup m_GridGroup;
    [SerializeField]
    private ScrollRect m_ScrollRect;
    /// <summary>
    /// Parent for an item lifted out of the list, so the list's mask does not clip it.
    /// </summary>
    [SerializeField]
    private GameObject m_DragRoot;

    public bool InDrag;

    private Vector3 m_GridStartPos;

    public GridLayoutGroup GridGroup { get { return m_GridGroup; } }
    public ScrollRect ScrollRect { get { return m_ScrollRect; } }
    public GameObject DragRoot { get { return m_DragRoot != null ? m_DragRoot : gameObject; } }

    /// <summary>
    /// The direction the list scrolls in; a drag the other way lifts an item out.
    /// </summary>
    public DragMoveType DragType
    {
        get { return m_ScrollRect != null && m_ScrollRect.horizontal ? DragMoveType.Horizontal : DragMoveType.Vertical; }
    }

    private void Awake()
    {
        if (m_GridGroup == null)
            m_GridGroup = GetComponentInChildren<GridLayoutGroup>(true);
        if (m_ScrollRect == null)
            m_ScrollRect = GetComponentInChildren<ScrollRect>(true);
        m_GridStartPos = m_GridGroup.transform.localPosition;
    }

    /// <summary>
    /// Lays the cells out again, sizes the content to them and puts the list back at its start;
    /// callers slide the grid away before they refill it.
    /// </summary>
    public void InitSize()
    {
        RectTransform content = m_GridGroup.GetComponent<RectTransform>();
        Vector2 cell = m_GridGroup.cellSize;
        Vector2 spacing = m_GridGroup.spacing;
        RectOffset padding = m_GridGroup.padding;
        bool horizontal = DragType == DragMoveType.Horizontal;

        // Cells fill across the scroll direction first, as many as fit in the content's width
        // (or height for a sideways list).
        float across = horizontal ? content.sizeDelta.y - padding.vertical : content.sizeDelta.x - padding.horizontal;
        float step = horizontal ? cell.y + spacing.y : cell.x + spacing.x;
        int lines = Mathf.Max(1, Mathf.FloorToInt((across + (horizontal ? spacing.y : spacing.x)) / step));

        int count = 0;
        foreach (Transform child in m_GridGroup.transform)
        {
            if (child.gameObject.activeSelf)
                count++;
        }
        int rows = (count + lines - 1) / lines;
        if (horizontal)
            content.sizeDelta = new Vector2(padding.horizontal + rows * cell.x + Mathf.Max(0, rows - 1) * spacing.x, content.sizeDelta.y);
        else
            content.sizeDelta = new Vector2(content.sizeDelta.x, padding.vertical + rows * cell.y + Mathf.Max(0, rows - 1) * spacing.y);

        int index = 0;
        foreach (Transform child in m_GridGroup.transform)
        {
            if (!child.gameObject.activeSelf)
                continue;
            int column = horizontal ? index / lines : index % lines;
            int row = horizontal ? index % lines : index / lines;
            child.localPosition = new Vector3(
                content.rect.x + padding.left + column * (cell.x + spacing.x) + cell.x * 0.5f,
                content.rect.yMax - padding.top - row * (cell.y + spacing.y) - cell.y * 0.5f,
                child.localPosition.z);
            index++;
        }

        m_GridGroup.transform.localPosition = m_GridStartPos;
    }

    /// <summary>
    /// Destroys every button in the list.
    /// </summary>
    public void Clear()
    {
        foreach (Transform child in m_GridGroup.transform)
        {
            Destroy(child.gameObject);
        }
    }

    public void SetGridEnable(bool enable)
    {
        m_GridGroup.enabled = enable;
    }

    public void OnDragStart(PointerEventData eventData)
    {
        InDrag = true;
        m_ScrollRect.OnBeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        m_ScrollRect.OnDrag(eventData);
    }

    public void OnDragEnd(PointerEventData eventData)
    {
        InDrag = false;
        m_ScrollRect.OnEndDrag(eventData);
    }
}
