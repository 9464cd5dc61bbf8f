/// <summary>
/// Score categories of the final party score, each scored 0 to 100.
/// </summary>
public enum PartyScoreCategory
{
    Like,
    GirlStyle,
    BoyStyle,
    Dance,
}
