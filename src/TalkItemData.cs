using UnityEngine;

public class TalkItemData
{
    public TalkCharacterID  ID;                 // Character的ID
    public TalkDirection    Direction;          // 对话框的方向
    public string           msg;                // 对话的内容(支持Localization)
    public string           icon;               // 表情
    public bool             addGoButton;        // 是否添加GO按钮
    public bool             autoHide;           // 是否自动隐藏
    /// <summary>
    /// Defaults to true, so plain data auto-closes after the hint; the Create helpers turn it off.
    /// </summary>
    public bool             autoDestory = true; // 是否消失后自动消失

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="_ID"></param>
    /// <param name="_Direction"></param>
    /// <param name="_msg"></param>
    /// <param name="_icon"></param>
    public TalkItemData(TalkCharacterID _ID, TalkDirection _Direction, string _msg, string _icon = "")
    {
        ID = _ID;
        Direction = _Direction;
        msg = _msg;
        icon = _icon;
    }

    /// <summary>
    /// 设置不自动消失
    /// </summary>
    /// <param name="_ID"></param>
    /// <param name="_Direction"></param>
    /// <param name="_msg"></param>
    /// <param name="_icon"></param>
    /// <returns></returns>
    public static TalkItemData CreateKeepData(TalkCharacterID _ID, TalkDirection _Direction, string _msg, string _icon = "")
    {
        TalkItemData data = new TalkItemData(_ID, _Direction, _msg, _icon);
        data.SetAutoDestoryEnable(false);

        return data;
    }

    /// <summary>
    /// Keeps the message and shows the go button; clicks go to OnGoClick.
    /// </summary>
    public static TalkItemData CreateGoData(TalkCharacterID _ID, TalkDirection _Direction, string _msg, string _icon = "")
    {
        TalkItemData data = new TalkItemData(_ID, _Direction, _msg, _icon);
        data.SetAutoDestoryEnable(false);
        data.addGoButton = true;

        return data;
    }

    public void SetAutoDestoryEnable(bool enable)
    {
        autoDestory = enable;
    }

    /// <summary>
    /// Maps character and side to a prefab name. Character_004 always uses the left prefab, and an
    /// unmapped ID returns an empty string.
    /// </summary>
    public string GetPrefabsName()
    {
        var str = string.Empty;
        switch (ID)
        {
            case TalkCharacterID.Character_001:
                if (Direction == TalkDirection.Left)
                    str = "talk_left_001";
                else
                    str = "talk_right_001";
                break;

            case TalkCharacterID.Character_002:
                if (Direction == TalkDirection.Left)
                    str = "talk_left_002";
                else
                    str = "talk_right_002";
                break;

            case TalkCharacterID.Character_002_02:
                if (Direction == TalkDirection.Left)
                    str = "talk_left_002_02";
                else
                    str = "talk_right_002_02";
                break;

            case TalkCharacterID.Character_003:
                if (Direction == TalkDirection.Left)
                    str = "talk_left_003";
                else
                    str = "talk_right_003";
                break;

            case TalkCharacterID.Character_004:
                str = "talk_left_004";
                break;
        }
        return str;
    }
}
