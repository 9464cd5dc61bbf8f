/// <summary>
/// Which store a purchase came from.
/// </summary>
public enum CCStoreType
{
    Main,
    ItemMini,
    ActivityMini,
}
