/// <summary>
/// Who speaks a story line; with the side it picks the bubble prefab (talk_left_001 and so on).
/// </summary>
public enum TalkCharacterID
{
    Character_001,
    Character_002,
    Character_002_02,
    Character_003,
    Character_004,
}
