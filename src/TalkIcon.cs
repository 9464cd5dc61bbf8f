/// <summary>
/// The emoji shown in a story bubble; Null shows none.
/// </summary>
public enum TalkIcon
{
    Null,
    Heart,
    Happy,
    Sad,
    HeartTwo,
    Like,
}
