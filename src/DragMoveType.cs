/// <summary>
/// Direction a drag settled on; None until it is decided.
/// </summary>
public enum DragMoveType
{
    None,
    Horizontal,
    Vertical,
}
