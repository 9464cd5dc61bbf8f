/// <summary>
/// Ready while a scene switch runs, Play once the scene can be played.
/// </summary>
public enum SceneStatus
{
    Play,
    Ready,
}
