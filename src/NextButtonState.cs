/// <summary>
/// Look of a scene's Next button.
/// </summary>
public enum NextButtonState
{
    Next,
    Complete,
}
