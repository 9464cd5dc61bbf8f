/// <summary>
/// The side a story bubble comes in from.
/// </summary>
public enum TalkDirection
{
    Left,
    Right,
}
