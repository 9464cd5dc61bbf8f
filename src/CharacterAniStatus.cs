/// <summary>
/// Animation state of a scene's character; only held by CCSceneAnimationData.
/// </summary>
public enum CharacterAniStatus
{
}
