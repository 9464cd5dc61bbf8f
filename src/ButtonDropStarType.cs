/// <summary>
/// How an item was unlocked, which decides the stars it drops.
/// </summary>
public enum ButtonDropStarType
{
    Free,
    Rv,
    Iap,
    None,
}
