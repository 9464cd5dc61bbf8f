/// <summary>
/// How a scene was entered, for the analytics of CCBehavior.
/// </summary>
public enum SceneEnterEventType
{
    From_Other,
    From_Map_Click,
    From_Done_Click,
}
