/// <summary>
/// Face-morph categories. The lettered ones are skin colour and head blend shapes; EyeBrow and
/// EyeColor swap a texture.
/// </summary>
public enum FaceMorphType
{
    a_Color,
    b_Face,
    c_Eye,
    d_Nose,
    e_Mouth,
    EyeBrow,
    EyeColor,
}
