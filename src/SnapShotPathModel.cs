/// <summary>
/// Read is 0 and Write is 1, by declaration order.
/// </summary>
public enum SnapShotPathModel
{
    Read,
    Write,
}
