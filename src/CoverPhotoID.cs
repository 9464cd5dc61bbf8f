/// <summary>
/// The three photo slots of the cover shoot, shot in this order; also the cover picked at the start.
/// </summary>
public enum CoverPhotoID
{
    CS_Cover_01,
    CS_Cover_02,
    CS_Cover_03,
}
