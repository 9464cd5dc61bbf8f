using System.Collections.Generic;

/// <summary>
/// One row of a scene's star table: the stars given for an item of this state, by how many times
/// the scene has been completed.
/// </summary>
public class SceneStarValue
{
    public SceneStarState state;
    public List<int> starValue;

    public SceneStarValue(SceneStarState pState, int[] pStarValue)
    {
        state = pState;
        starValue = new List<int>(pStarValue);
    }
}
