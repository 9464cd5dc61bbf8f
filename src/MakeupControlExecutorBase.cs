using UnityEngine;

/// <summary>
/// Paints one makeup target through its own paint kit. Each category keeps its own canvas layer
/// (eyeshadow and eyeline share the eyelid), and the held item's texture is the pattern.
/// </summary>
public abstract class MakeupControlExecutorBase
{
    // Far bigger than any canvas, so one stamp at the centre covers the whole layer.
    const float WholeCanvasBrushSize = 8192f;

    CocoMakeupPaintKit m_PaintKit;
    MeshCollider m_Collider;
    // The item held now, and the item last put on the layer.
    MakeupItemData m_SelectedData;
    MakeupItemData m_ItemData;
    // Set when paint lands; read and cleared at the end of the stroke.
    bool m_Painted;
    // Paint executors: rays hit the mesh as it is posed now, baked into this one mesh each time,
    // and land at the second UV set.
    protected Mesh m_PosedMesh;
    protected bool m_UseUV2;

    protected MakeupControlExecutorBase(GameObject target, string materialProperty)
    {
        m_PaintKit = new CocoMakeupPaintKit(target, materialProperty);

        // Targets on the head share one collider for the paint rays.
        m_Collider = target.GetComponent<MeshCollider>();
        if (m_Collider == null)
        {
            m_Collider = target.AddComponent<MeshCollider>();
            SkinnedMeshRenderer skin = target.GetComponentInChildren<SkinnedMeshRenderer>();
            if (skin != null)
            {
                m_Collider.sharedMesh = skin.sharedMesh;
            }
        }
    }

    public CocoMakeupPaintKit PaintKit
    {
        get { return m_PaintKit; }
    }

    public MakeupItemData ItemData
    {
        get { return m_ItemData; }
    }

    protected MakeupItemData SelectedData
    {
        get { return m_SelectedData; }
    }

    public void OnCategoryItemChanged(MakeupItemData data)
    {
        SwitchItem(m_SelectedData, data);
        m_SelectedData = data;
    }

    /// <summary>
    /// A null item (the tool was put back) keeps the layer and pattern of the last one.
    /// </summary>
    protected virtual void SwitchItem(MakeupItemData oldData, MakeupItemData newData)
    {
        if (newData == null)
        {
            return;
        }
        m_PaintKit.SetCurrentCanvasLayer((int)newData.belongCategoryData.type);
        Texture2D texture = Resources.Load<Texture2D>(newData.texturePath);
        m_PaintKit.CurrentPattern = new CocoMakeupPattern(texture, CocoMakeupPattern.FillMode.CanvasArea);
    }

    /// <summary>
    /// Puts the held item on at once.
    /// </summary>
    public abstract void PaintDirectly();

    /// <summary>
    /// True when the tool at this screen position is over the target and paint landed.
    /// </summary>
    public abstract bool OnPaint(Vector2 screenPos);

    /// <summary>
    /// True when anything was put on since the last paint end.
    /// </summary>
    public bool OnPaintEnd()
    {
        m_PaintKit.PaintEnd();
        bool painted = m_Painted;
        m_Painted = false;
        return painted;
    }

    /// <summary>
    /// Wipes the layer of the item last put on. ItemData still names it afterwards, so the caller
    /// can drop it from the saved makeup.
    /// </summary>
    public void ClearPatting()
    {
        if (m_ItemData != null)
        {
            m_PaintKit.SetCurrentCanvasLayer((int)m_ItemData.belongCategoryData.type);
        }
        m_PaintKit.ResetCurrentLayer();
    }

    public void Clear()
    {
        m_PaintKit.Reset();
        m_ItemData = null;
        m_SelectedData = null;
    }

    /// <summary>
    /// Replaces the current layer with the held item's whole pattern.
    /// </summary>
    protected void PaintWholeLayer()
    {
        CocoMakeupBrush brush = m_PaintKit.CurrentBrush;
        CocoMakeupBrush wholeBrush = new CocoMakeupBrush(null);
        wholeBrush.SetSize(WholeCanvasBrushSize);

        m_PaintKit.ResetCurrentLayer();
        m_PaintKit.CurrentBrush = wholeBrush;
        m_PaintKit.Paint(new Vector2(0.5f, 0.5f));
        m_PaintKit.PaintEnd();
        m_PaintKit.CurrentBrush = brush;
        OnPainted();
    }

    protected void OnPainted()
    {
        m_ItemData = m_SelectedData;
        m_Painted = true;
    }

    /// <summary>
    /// Texture coordinate of the target under a screen position.
    /// </summary>
    protected bool GetTargetUV(Vector2 screenPos, out Vector2 uv)
    {
        if (m_PosedMesh != null)
        {
            m_Collider.GetComponentInChildren<SkinnedMeshRenderer>().BakeMesh(m_PosedMesh);
            m_Collider.sharedMesh = m_PosedMesh;
        }
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(screenPos);
        if (m_Collider.Raycast(ray, out hit, 10f))
        {
            uv = m_UseUV2 ? hit.textureCoord2 : hit.textureCoord;
            return true;
        }
        uv = Vector2.zero;
        return false;
    }
}
