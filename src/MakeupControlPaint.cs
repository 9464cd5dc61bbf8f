using UnityEngine;

/// <summary>
/// Paint executor: a picked item is put on whole, a tool paints its pattern stroke by stroke.
/// The sample texture masks where paint may land (the eyelid, the lips, the lashes).
/// </summary>
public class MakeupControlPaint : MakeupControlExecutorBase
{
    public MakeupControlPaint(GameObject target, string materialProperty, bool bakeMesh, Texture2D sampleTexture, bool useUV2)
        : base(target, materialProperty)
    {
        PaintKit.CanvasMask = sampleTexture;
        m_PosedMesh = bakeMesh ? new Mesh() : null;
        m_UseUV2 = useUV2;
    }

    /// <summary>
    /// Tools (face painting brushes) are left to their strokes.
    /// </summary>
    public override void PaintDirectly()
    {
        if (SelectedData == null || SelectedData is MakeupItemData_Tool)
        {
            return;
        }
        PaintWholeLayer();
    }

    public override bool OnPaint(Vector2 screenPos)
    {
        Vector2 uv;
        if (SelectedData == null || !GetTargetUV(screenPos, out uv))
        {
            // Leaving the target ends the stroke, so the next hit does not join up with this one.
            PaintKit.PaintEnd();
            return false;
        }
        PaintKit.Paint(uv);
        OnPainted();
        return true;
    }
}
