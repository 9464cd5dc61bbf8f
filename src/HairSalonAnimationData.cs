using TabTale.Zenmenia;

/// <summary>
/// The salon bride's idle clips: the stand-by, or the blinking pose while a tool is held over her
/// head. A touch makes her smile.
/// </summary>
public class HairSalonAnimationData : ISceneAnimationData
{
    private bool m_SkipPos;

    public CCAnimationData GetNextAnimData()
    {
        if (m_SkipPos)
            return GameData.Instance.CA_Salon_Zhayanjing;
        return GameData.Instance.CA_Salon_Standby;
    }

    public CCAnimationData GetTouchData(CharacterPart part)
    {
        return GameData.Instance.CA_Salon_Smile;
    }

    /// <summary>
    /// True while a tool is held: the idle clip becomes the blinking pose.
    /// </summary>
    public void skipPos(bool skip)
    {
        m_SkipPos = skip;
    }
}
