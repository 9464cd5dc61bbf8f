public static class GameCharacterIDExtensions
{
    public static string GetPrefabsName(this GameCharacterID ID)
    {
        return "character_" + ID.ToString().ToLower();
    }

    // Only the girl's face is shaped in the face-morph scene.
    public static bool GetMorphEnable(this GameCharacterID ID)
    {
        return ID == GameCharacterID.Girl;
    }
}
