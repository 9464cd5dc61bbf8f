/// <summary>
/// A scene's animation choice for its character: the next idle clip, and the reaction to a touched
/// body part (null for none).
/// </summary>
public interface ISceneAnimationData
{
    CCAnimationData GetNextAnimData();
    CCAnimationData GetTouchData(CharacterPart part);
}
