/// <summary>
/// Parts of a scene item (such as the spots of the clinic's x-ray) tagged on their colliders.
/// </summary>
public enum GameItemChildID
{
    None,
}
