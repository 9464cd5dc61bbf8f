/// <summary>
/// Snapshot files under persistentDataPath.
/// </summary>
public enum SnapshotPath
{
    None,
    Character,
}
