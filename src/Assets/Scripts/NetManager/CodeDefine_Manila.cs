/// <summary>
/// Integer message codes for the Manila game: codes 1 to 6 handle room control, codes 7 to 29 and
/// 31 cover game progress, and codes 100 and 101 handle sync and player refresh.
/// </summary>
public class MsgCode_Manila {

    public const int CODE_FLUSH_PLAYER = 1;//刷新玩家
    public const int CODE_KICK = 2;//踢人
    public const int CODE_READY = 3;
    public const int CODE_DESTROY = 4;//销毁
    public const int CODE_MSG = 5;//分享消息
    public const int CODE_START = 6;// 开始游戏

    //copy自 CommonDefine.CMD_SC_START
    public const int CODE_INIT_PLAYER_DATA = 7;//初始化玩家数据
    /// <summary>
    /// Most phases from 8 to 27 use a start code followed by a complete code; dice rolling has only
    /// a start code.
    /// </summary>
    public const int CODE_BID_DIRECTOR_PLAYER_START = 8;//竞标董事长玩家开始
    public const int CODE_BID_DIRECTOR_PLAYER_FINISH = 9;//竞标董事长玩家完成
    public const int CODE_BID_DIRECTOR_COMPLETE = 10;//竞标董事完成
    public const int CODE_BUY_STOCK_START = 11;//买股票开始
    public const int CODE_BUY_STOCK_COMPLETE = 12;//买股票完毕
    public const int CODE_SELECT_STOCK_START = 13;//选择股票开始
    public const int CODE_SELECT_STOCK_COMPLETE = 14;//选择股票完成
    public const int CODE_SET_SHIP_POINT_START = 15;//设置移动点数开始
    public const int CODE_SET_SHIP_POINT_COMPLETE = 16;//设置移动点数完成
    public const int CODE_PUT_PARTNER_START = 17;//布置合作伙伴开始
    public const int CODE_PUT_PARTNER_COMPLETE = 18;//布置合作伙伴结束
    public const int CODE_ROCK_DICE_START = 19;//摇色子开始
    public const int CODE_LOAN_START = 20;//占领开始
    public const int CODE_LOAN_COMPLETE = 21;//占领结束
    public const int CODE_FORWARD_START = 22;//前进开始
    public const int CODE_FORWARD_COMPLETE = 23;//前进结束
    public const int CODE_PIRATE_START_BOARD = 24;//海盗登船开始
    public const int CODE_PIRATE_BOARD_COMPLETE = 25;//海盗登船结束
    public const int CODE_PIRATE_START_ROBBERY = 26;//海盗抢劫开始
    public const int CODE_PIRATE_ROBBERY_COMPLETE = 27;//海盗抢劫结束
    public const int CODE_GAME_ROUND_OVER = 28;//回合定单
    public const int CODE_GAME_OVER = 29;//游戏结束

    /// <summary>
    /// Uses the same value as MsgCode.DATA_SYNC and MsgCode_Duel.CODE_DATA_SYN.
    /// </summary>
    public const int CODE_DATA_SYN = 100;//反馈玩家已经在对局
    /// <summary>
    /// Shares the value 101 with MsgCode.FLUSH_PLAYER.
    /// </summary>
    public const int CODE_FLUSH_ROOM_PLAYERS = 101;//刷新房间内的玩家

    /// <summary>
    /// Comes after 29, and no constant in this class uses 30.
    /// </summary>
    public const int CODE_OFFLINE = 31;//通知玩家掉线
}
