/// <summary>
/// Whose clothes a dress item is: the bride's, the groom's, or the gown designer's.
/// </summary>
public enum DressType
{
    Girl,
    Boy,
    GownDesign,
}
