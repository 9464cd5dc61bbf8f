/// <summary>
/// The two characters: the player's girl and her date.
/// </summary>
public enum GameCharacterID
{
    Girl,
    Boy,
}
