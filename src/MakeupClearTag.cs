/// <summary>
/// Areas the clear button can be dropped on.
/// </summary>
public enum MakeupClearTag
{
    Face,
}
