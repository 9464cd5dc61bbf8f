/// <summary>
/// Face area a painting item covers, for the painting hint.
/// </summary>
public enum MakeupPatingType
{
    Forehead,
    Face,
    Both,
}
