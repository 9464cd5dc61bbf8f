/*
 * A paint executor whose per-pixel function tints the brush pattern with the chosen item's blend
 * color, overlays the brush mix color on that tint and builds up alpha stroke by stroke.
 */
using UnityEngine;
using TabTale.Zenmenia;

public class MakeupControlPaintBlendColor : MakeupControlPaint
{
    Color32 m_BlendColor;

    public MakeupControlPaintBlendColor(GameObject target, string materialProperty, bool bakeMesh, Texture2D sampleTexture, bool useUV2)
        : base(target, materialProperty, bakeMesh, sampleTexture, useUV2)
    {
        // Replaces the kit's pixel function; the color starts white, so 200 * 255 / 255 leaves the
        // pattern unchanged until a tool-color item is picked.
        PaintKit.PaintPixelFunc = PaintPixelBlendColor;

        m_BlendColor = new Color32(255, 255, 255, 255);
    }

    protected override void SwitchItem(MakeupItemData oldData, MakeupItemData newData)
    {
        base.SwitchItem(oldData, newData);

        // Items that are not tool colors keep the previous blend color.
        if (newData != null && newData is MakeupItemData_ToolColor)
        {
            MakeupItemData_ToolColor itemData = (MakeupItemData_ToolColor)newData;
            m_BlendColor = itemData.BlendColor;
        }
    }

    Color32 PaintPixelBlendColor(Color32 pLayerColor, byte pMaskAlpha, byte pBrushAlpha, Color32 pBrushMixColor, Color32 pPatternColor)
    {
        // Pixels outside the mask or the brush come back unchanged.
        if (pMaskAlpha == 0)
        {
            return pLayerColor;
        }

        if (pBrushAlpha == 0)
        {
            return pLayerColor;
        }

        int red = (pPatternColor.r * m_BlendColor.r / 255);
        int green = (pPatternColor.g * m_BlendColor.g / 255);
        int blue = (pPatternColor.b * m_BlendColor.b / 255);

        // Alpha builds up: layer 200 plus brush 100 gives 300, capped to 255 in BrushArea mode and
        // to the pattern's alpha otherwise.
        int alpha = pLayerColor.a + pBrushAlpha;
        switch(PaintKit.CurrentPattern.PatternFillMode)
        {
            case CocoMakeupPattern.FillMode.BrushArea:
                if (alpha > 255) alpha = 255;
                break;
            default:
                if (alpha > pPatternColor.a) alpha = pPatternColor.a;
                break;
        }

        // Overlay of the tint on the brush mix color: tint 200 with mix 128 gives 255 - 110 * 127
        // / 255 = 201, and tint 100 gives 2 * 100 * 128 / 255 = 100.
        pLayerColor.r = (byte)((red >= 128) ? (255 - 2 * (255 - red) * (255 - pBrushMixColor.r) / 255) : (2 * red * pBrushMixColor.r / 255));
        pLayerColor.g = (byte)((green >= 128) ? (255 - 2 * (255 - green) * (255 - pBrushMixColor.g) / 255) : (2 * green * pBrushMixColor.g / 255));
        pLayerColor.b = (byte)((blue >= 128) ? (255 - 2 * (255 - blue) * (255 - pBrushMixColor.b) / 255) : (2 * blue * pBrushMixColor.b / 255));
        pLayerColor.a = (byte)alpha;

        return pLayerColor;
    }
}
