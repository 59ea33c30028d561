/// <summary>
/// Shared room-level codes in 100–120. Duel and Manila define their own 100, and Manila its own
/// 101, as separate literals, so changing a value here does not change theirs.
/// </summary>
public class MsgCode
{
	public const int DATA_SYNC = 100;//游戏数据同步
	public const int FLUSH_PLAYER = 101;//进入房间
	public const int READY = 102;//准备
	public const int KICK = 103;//踢人
	public const int DESTROY = 104;//销毁房间
	public const int GAME_START = 105;//游戏开始
	public const int PUBLISH = 106;//发表情
	public const int SEND_GIFT = 107;//发礼物
	public const int SHOW_SERVERMSG = 108;//显示服务器消息
	public const int CANCEL_GAME = 109;//取消游戏
	public const int ALREADY_IN_GAME = 110;//已经在游戏中，只需同步数据
	public const int CHECK_ROOM_STATUS_CLIENT = 112;//检查房间游戏开始状态
	public const int CHECK_ROOM_STATUS_SERVER = 113;//检查房间游戏开始状态
	public const int VOICE_MEMBERID_CHANGED = 117;// 修改绑定的开放Id
    public const int COMPETITION_SCORE_SERVER = 118;//积分赛积分情况
    public const int COMPETITION_SCORE_CLIENT = 119;//积分赛积分情况
    public const int CHAT_IN_ROOM = 120;//房间聊天
}
