/// <summary>
/// 씬에서 사용하는 애니메이션 데이터
/// 대기 모션은 일정주기로 바뀔수 있게 list를 사용함
/// </summary>
using System.Collections.Generic;

/// <summary>
/// 일반적으로 사용하는 씬의 데이터를 설정하는 클래스
/// </summary>
public class SceneAnimationData : ISceneAnimationData
{
    private List<CCAnimationData> m_basicData;
    private List<CCAnimationData> m_PoseData; 
    private int random_count;
    public SceneAnimationData()
    {
        Init();
    }
    /// <summary>
    /// 초기화
    /// </summary>
    private void Init()
    {
        // The clips are copied into the lists once here; a later change to a GameData field does
        // not reach these lists.
        TabTale.Zenmenia.GameData data = TabTale.Zenmenia.GameData.Instance;

        m_basicData = new List<CCAnimationData>() { data.CA_Basic_Standby };
        m_PoseData = new List<CCAnimationData>() {    data.CA_Basic_Pose_01,
                                                      data.CA_Basic_Pose_02, 
                                                      data.CA_Basic_Pose_03};
    }
    /// <summary>
    /// 다음 표준 모션 데이터를 얻어온다.
    /// </summary>
    public CCAnimationData GetNextAnimData()
    {
        // Always returns the single standby clip that Init put in the list.
        return m_basicData[0];    
    }

    /// <summary>
    /// 터치파트에 따른 애니메이션 데이터를 가져옴
    /// </summary>
    public CCAnimationData GetTouchData(CharacterPart part)
    {
        // Unlike Init, this reads GameData on every call, so it returns the current touch clips.
        TabTale.Zenmenia.GameData data = TabTale.Zenmenia.GameData.Instance;
        switch (part)
        {
            case CharacterPart.Body:
                return data.CA_Touch;
             case CharacterPart.Head:
                return data.CA_Hit_Head;
            case CharacterPart.Left_Foot:
                return data.CA_Hit_Foot_L;
            case CharacterPart.Right_Foot:
                return data.CA_Hit_Foot_R;
                
        }
        // Any other part, including CharacterPart.Non, returns null, and callers must handle that.
        return null;
    }
}
