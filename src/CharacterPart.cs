/// <summary>
/// Part of a character that a touch hit.
/// </summary>
public enum CharacterPart
{
    Non,
    Head,
    Body,
    Left_Foot,
    Right_Foot,
}
