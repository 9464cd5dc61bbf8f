/// <summary>
/// Rows of a scene's star table: free items, items unlocked by video, and rewards.
/// </summary>
public enum SceneStarState
{
    Released,
    RV,
    Reward,
}
