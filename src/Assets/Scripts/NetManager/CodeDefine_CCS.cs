/// <summary>
/// 203 and 204 also name different Duel messages, so codes are unique only within one game's class.
/// </summary>
public class MsgCode_CCS
{
    public const int GAME_ROUND_PREPARE_END = 203;//小局开始准备完毕
    public const int GAME_END = 204;//游戏大局结束
    public const int RESUME_GAME = 205;//游戏继续
    public const int OBSERVER_IN = 206;//观察者加入房间
    public const int GIVE_UP = 207;//放弃操作
    public const int LAST_IS_WINNER = 209;//拥有最后亮牌权小局赢家 竞标
    public const int MSG_ERROR = 210;//发送消息出错
    public const int RECOVER_DATA = 212;//恢复牌局
    public const int SHOW_SCORE = 214;//牌局结束显示分数
    public const int GAME_ROUND_END = 220;//小局总结算
    public const int GAME_ROUND_CARD = 221;//比牌
}
