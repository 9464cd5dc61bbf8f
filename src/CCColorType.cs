/// <summary>
/// Colour variants of a dress item, in the order of GameData's colour codes 0-8.
/// </summary>
public enum CCColorType
{
    None,
    Red,
    Blue,
    Green,
    Yellow,
    Purple,
    Powder,
    Young,
    Orange,
}
