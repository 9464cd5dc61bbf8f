/// <summary>
/// The hair salon's steps: the style panel's tabs (head accessory, colour, front and back hair) and
/// the tools (scissors or bug comb, dryer, curler, shampoo, shower).
/// </summary>
public enum HairSalonStepType
{
    None,
    HeadDress,
    HairColor,
    HairFront,
    HairBack,
    CutHair,
    Direr,
    Curler,
    Shampoo,
    Shower,
}
