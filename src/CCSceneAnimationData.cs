/// <summary>
/// 요리하는 씬에서 사용되는 애니메이션 데이터
/// </summary>

public class CCSceneAnimationData : ISceneAnimationData
{
    public CharacterAniStatus mStatus;
    public CCAnimationData Basic_StandBy;
	public CCSceneAnimationData()
    {
    }
    
    /// <summary>
    /// Both lookups return the single standby clip, so idle and any touched part play the same
    /// data, which stays null until assigned.
    /// </summary>
    public CCAnimationData GetNextAnimData()
    {
        return Basic_StandBy;
    }

    public CCAnimationData GetTouchData(CharacterPart part)
    {
        return Basic_StandBy;
    }

    public void SetStanbyData(CCAnimationData _StandBy)
    {
        Basic_StandBy = _StandBy;
    }
}
