/*
 * Records which paint mode a makeup category uses; the ChangeTexture subclass fixes the mode to
 * MakeupPaintType.ChangeTexture through the base constructor.
 */
using UnityEngine;
using TabTale;

public class MakeupCategoryPaintData
{
    public MakeupPaintType paintType;

    public MakeupCategoryPaintData(MakeupPaintType type)
    {
        paintType = type;
    }
}

public class MakeupCategoryPaintData_ChangeTexture : MakeupCategoryPaintData
{
    public MakeupCategoryPaintData_ChangeTexture() : base(MakeupPaintType.ChangeTexture)
    {
    }
}
