/// <summary>
/// Each value's number follows the declaration order, so reordering changes the numbers.
/// </summary>
public enum GameLanguage
{
    ChineseSimplified,
    ChineseTraditional,
}
