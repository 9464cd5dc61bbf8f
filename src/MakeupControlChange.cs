using UnityEngine;

/// <summary>
/// Texture-swap executor: the held item replaces the target's layer as soon as the tool touches
/// the target.
/// </summary>
public class MakeupControlChange : MakeupControlExecutorBase
{
    public MakeupControlChange(GameObject target, string materialProperty)
        : base(target, materialProperty)
    {
    }

    public override void PaintDirectly()
    {
        if (SelectedData != null)
        {
            PaintWholeLayer();
        }
    }

    /// <summary>
    /// Swaps once per item; further moves over the target only report the hit.
    /// </summary>
    public override bool OnPaint(Vector2 screenPos)
    {
        Vector2 uv;
        if (SelectedData == null || !GetTargetUV(screenPos, out uv))
        {
            return false;
        }
        if (ItemData != SelectedData)
        {
            PaintWholeLayer();
        }
        return true;
    }
}
