/// <summary>
/// Pending phone message; GameData.curMsg lets a higher value replace a lower one.
/// </summary>
public enum PhoneMsgType
{
    None,
}
