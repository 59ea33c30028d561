/// <summary>
/// Message code table for MrJack, holding a single default code.
/// </summary>
public class MsgCode_MrJack
{
    #region 游戏专有消息CODE码
    public const int CODE_DEFAULT = 300;
    #endregion
}
