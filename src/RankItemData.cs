/// <summary>
/// Plain record for a rank row: icon index, name, score and new flag.
/// </summary>
public class RankItemData
{
    public int icon_index;
    public string character_name;
    public int score;

    /// <summary>
    /// 是否是新game
    /// </summary>
    public bool isNew;
}
