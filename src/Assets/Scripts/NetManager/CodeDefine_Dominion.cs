/// <summary>
/// Codes use 700–714 plus 799 for the result screen, clear of the ranges of the other game classes
/// shown.
/// </summary>
public class MsgCode_Dominion
{
    public const int START = 700;//开始
    public const int CHOUPAI = 701;//抽牌
    public const int DAPAI = 702;//打牌
    public const int MAIPAI = 703;//购入
    public const int GUOPAI = 704;//跳过购入
    public const int XIPAI = 705;//洗牌
    public const int DAJIN = 706;//打金
    public const int QIPAI = 707;//弃牌
    public const int ZHIXING = 708;//执行
    public const int TOUXIANG = 709;//头像
    public const int GAMEINFO = 710;//对局信息
    public const int GAMEKEYINFO = 711;//对局中全局信息(行动阶段信息，当前游戏玩家信息，弃牌区卡牌信息)
    public const int OVERTURN = 712;//反转
    public const int GAMEMESSAGE = 713;//对局界面提示消息
    public const int TIMENUM = 714;//游戏时间
    public const int GAMEOVER = 799;//结算界面
}
