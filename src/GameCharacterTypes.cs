/// <summary>
/// Rival roles. They start at 1 because GameData draws a role with Random.Range(1, 5).
/// </summary>
public enum GameCharacterTypes
{
    Ada = 1,
    Bella,
    Kelly,
    Regina,
}
