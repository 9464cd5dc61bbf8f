/// <summary>
/// Paint settings of a category painted through the paint kit.
/// </summary>
public class MakeupCategoryPaintData_PaintTexture : MakeupCategoryPaintData
{
    // Tint the item's pattern with the tool colour (MakeupControlPaintBlendColor).
    public bool paintBlendColor;
    public bool faceToCameraWhenPaint;

    public MakeupCategoryPaintData_PaintTexture(bool blendColor, bool faceToCamera) : base(MakeupPaintType.PaintTexture)
    {
        paintBlendColor = blendColor;
        faceToCameraWhenPaint = faceToCamera;
    }
}
