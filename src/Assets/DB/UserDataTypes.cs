using UnityEngine;
using System.Collections.Generic;
using LitJson;

// 系统设置数据
public class SystemConfigData
{
	// 版本号
	public int version;
	//广播地址信息
	public string trumpetServer;
	/// <summary>
	/// Used together with trumpetServer as the broadcast host and port.
	/// </summary>
	public int trumpetPort;
	// 修改昵称价格
	public int changeNickNameCost;
	// 修改头像价格
	public int changeIconCost;
	// 创建无密码房价格
	public int createRoomNoPwdCost;
	// 创建有密码房价格
	public int createRoomPwdCost;
	// 发送广播价格
	public int sendTrumpetCost;
	// 踢人价格
	public int kickUserCost;
	// 斯通兑换金币比例 1:G;
	public int stoneExGoldRate;
	// 是否开放状态
	public bool isOpenGame;
	// 公告通知
	public string notification;
	// 更新信息
	public UpdateInfo updateInfo;
	// 官网地址
	public string officialWebsite;
	// 分享奖励游戏币
	public int shareRewardGold;

	public string welcome_pic_url;
	/// <summary>
	/// A string, unlike the int fields around it, so it must be parsed before being used as a
	/// number.
	/// </summary>
	public string welcome_pic_delay;
}
// 更新信息
public class UpdateInfo
{
	// 更新版本
	public string version;
	// 更新内容
	public string updateinfo;
	// 更新包路径
	public string downloadurl;
	// 是否强制
	public int ismust;
	// 大小
	public double size;
	// 创建时间
	public long createtime;
}

// 成就项数据
public class AchievementItemData
{
	// 游戏ID
	public int gameid;
	// 成就项ID
	public int achievementid;
	// 成就名称
	public string name;
	// 成就描述
	public string description;
	// 成就图标
	public string icon;
	// 奖励游戏币
	public int gold;
	// 奖励钻石
	public int stone;
	// 奖励美丽值
	public int meili;
	// 奖励皮肤
	public string skin;
	// 奖励称号
	public string honor;
	// 奖励称号ID
	public int honorid;
	// 要求解锁个数
	public int asknum;
	// 成就系列
	public int series;
	// 当前解锁数量
	public int nownum;
	// 是否奖励
	public bool isaward;
	// 是否解锁
	public bool isfinished;
}

// 称号项 数据
public class TitleItemData
{
	public string title;
	public int id;
}

// 用户游戏数据
public class UserGameData
{
	// 游戏ID号
	public int gameid;
	// 用户ID
	public int userid;
	// 游戏名称
	public string gamename;
	// 游戏图标Url
	public string gameiconurl;
	// 积分
	public int score;
	// 经验值
	public int exp;
	// 等级
	public int level;
	// 总纪录个数
	public int totalbout;
	// 胜的纪录个数
	public int winbout;
	// 输的纪录个数
	public int losebout;
	// 逃走的纪录个数
	public int escapebout;
	// 名次
	public int standings;
	// 已解锁
	public bool unlocked;
}

// 商品
public class GoodsData
{
	// 商品ID
	public int id;
	// 商品分类0:系统 1:个人 2:游戏
	public int classid;
	// 商品道具名称
	public string goodsname;
	// 商品描述
	public string goodsdec;
	// 商品类型0:卡牌 1:头像 2:颜色
	public int goodstype;
	// 图标道具Url
	public string iconurl;
	// 人物皮肤图片Url
	public string userurl;
	// 游戏皮肤图片Url
	public string gameurl;
	// 金币价格
	public int goldnum;
	// 钻石价格
	public int diamondNum;
	// 性别0:通用 1:男性 2:女性
	public int sex;
	// 游戏是否可购买
	public bool canbuy;
	// 是否单独皮肤
	public bool issingle;
	// 保留天数
	public int keepdays;

	public int goodsnum;

	// 服装已穿戴
	public bool isweared;
}
// 房间 房间列表数据
public class RoomItemData
{
	// 房间ID
	public int roomid;
	// 房间名称 无非自定义 自动生成取 最先进入玩家的名称
	public string title = string.Empty;
	// 现在人数
	public int nowNum;
	// 最大人数
	public int maxNum;
	// 游戏模式
	public int gameMode;
	// 组队模式
	public int teamMode;
	// 房间剩余寿命
	public int timeOut;
	// 房间状态
	public int status;
	// 房间密码
	public string password = string.Empty;
}
// 游戏房间数据
public class RoomData
{
	// 游戏ID
	public int gameid;
	// 房间ID
	public int roomid;
	// 房间名称
	public string title = string.Empty;
	// 聊天ID
	public string chatid = string.Empty;
	// 现在人数
	public int nowNum;
	// 最大人数
	public int maxNum;
	// 房间游戏模式
	public int gameMode;
	// 房间组队模式
	public int teamMode;
	// 房间剩余寿命
	public int timeOut;
	// 房间状态
	public int status;
	// tcp Sokcet host
	public string host = string.Empty;
	// tcp Sokcet port
	public int port;

	// domain
	public string domain = string.Empty;
	// nickName
	public string nickName = string.Empty;
	// chatService
	public string chatService = string.Empty;
	// password
	public string password = string.Empty;
}
// 房内成员
public class RoomMemberData
{
	// 房内昵称
	public string nickName;
	// 用户ID
	public int userid;
	// 称号
	public string title = string.Empty;
	// 头像URL
	public string iconUrl;
	// 皮肤URL列表
	public List<string> skinUrlList;
	// 座位号
	public int seatNum;
	// 等级
	public int level;
	// 是否准备
	public bool readyStatus;
	// 是否离线
	public bool offLine;
	// 是否正在说话
	public bool speakStatus;
	// 是否VIP
	public bool isvip;

	// 语音房间成员ID
	public int voiceMemberID = -1;

	/// <summary>
	/// The constructor does not create this, so it can be null on a fresh member.
	/// </summary>
	public UserGameData userGameData;

	public RoomMemberData()
	{
		// Created here so skinUrlList is not null on a fresh member, even when no skins are filled
		// in.
		skinUrlList = new List<string>();
	}

	/// <summary>
	/// A finalizer runs only when the garbage collector collects the object, on the finalizer
	/// thread, so this does not empty the list at any predictable time. Code that needs an empty
	/// list must call Clear itself.
	/// </summary>
	~RoomMemberData()
	{
		skinUrlList.Clear();
	}
}

// 房间观察者数据
public class RoomLookerData
{
	// 用户ID
	public int userid;
	// 用户昵称
	public string nickname;
	// 用户头像
	public string iconurl;
}

// 排行项
public class RankItemData
{
	// 用户ID
	public int userid;
	// 昵称
	public string nickname;
	// 头像url
	public string iconUrl;
	// 排行值
	public int value;
}

// 战绩记录玩家数据
public class RecordPlayerData
{
	// 用户ID
	public int userid;
	// 用户昵称
	public string nickname;
	// 排序
	public int sortnum;
	// 金币
	public int gold;
	// 经验
	public int exp;
	// 积分
	public int score;
	// 排名
	public int standings;
	// 逃跑状态
	public bool isescape;
	// 比赛结果
	public bool iswin;
}

// 战绩记录项
public class RecordItemData
{
	// 日期
	public long dateTime;
	// 记录ID
	public int recordID;
	// 记录url
	public string recordUrl;
	// 是否自己的记录
	public bool isOwn;
	/// <summary>
	/// Both fields start at -1 from the constructor, not at the int default of 0.
	/// </summary>
	public int hotSort;
	public int newSort;

	public List<RecordPlayerData> recordPlayerList;

	public RecordItemData()
	{
		hotSort = -1;
		newSort = -1;
		recordPlayerList = new List<RecordPlayerData> ();
	}

	/// <summary>
	/// Like the other finalizers in this file, this runs only at collection, so it gives no timing
	/// guarantee for clearing the list.
	/// </summary>
	~RecordItemData()
	{
		recordPlayerList.Clear ();
	}

	/// <summary>
	/// Orders players ascending by sortnum, in place. Call it after the list is filled, because
	/// items added later are not kept sorted. List.Sort is unstable, so entries with equal sortnum
	/// may swap.
	/// </summary>
	public void SortList()
	{
		recordPlayerList.Sort (Compare);
	}

	private static int Compare(RecordPlayerData a, RecordPlayerData b)
	{
		return a.sortnum.CompareTo(b.sortnum);
	}
}


// 房间聊天数据
public class ChatItemData
{
	// play flag
	public bool bPlayed;
	// NickName of chat member.
	public string userName;
	// content of chat.
	public string content;
}
// 游戏共同属性
public class GameItemData
{
	// 排名
	public int gameRanking;

	// 推荐状态
	public int recommendStatus;

	// 推荐数
	public int recommendNum;

	// 不推荐数
	public int unRecommendNum;

	// 游戏名称-英
	public string gameNameEn;

	// 游戏描述
	public string gameDescription;

	// 游戏视频
	public string gameVideoUrl;

	// 游戏规则
	public string gameRuleUrl;
	// ID
	public int id;
	//游戏启动项目ID
	public int gameLaunchId;
	// 游戏名称-中
	public string gameNameCh;
	// 最小游戏玩家
	public int gameMinPlayer;
	// 最佳游戏人数
	public int gameOptimumPlayer;
	// 最大游戏人数
	public int gameMaxPlayer;
	// 最短游戏时间
	public int gameMinDuration;
	// 最长游戏时间
	public int gameMaxDuration;
	// 游戏评级
	public double gameGrade;
	// 游戏难度级数
	public int gameDifficultyIndex;
	// 游戏难度-中
	public string GameDifficultyCH
	{
		// Indexes 1 to 4 map to the four difficulty labels. Any other value, including the default
		// 0, returns the unknown label. The text is computed on every read from
		// gameDifficultyIndex.
		get
		{
			switch (gameDifficultyIndex)
			{
				case 1:
					return "毛线";
				case 2:
					return "轻度策略";
				case 3:
					return "中度策略";
				case 4:
					return "重度策略";
				default:
					return "未知";
			}
		}
	}
	// 评论数量
	public int commentNum;
	// 游戏图标
	public string gameIcon;
	// 游戏封面
	public string gameCover;
	// 游戏简介
	public string gameIntro;
	// 游戏在线人数
	public int gameOnlineNum;
	// 游戏分类
	public int gameBelongType;
	// 是否已解锁
	public bool unLocked;
}

// 资讯项目
public sealed class InfoItemData
{
	// 资讯ID
	public int id;
	// 资讯标题
	public string infoTitle;
	// 资讯标题图片
	public string infoTitleImageUrl;
	// 资讯url
	public string infoUrl;
	// 作者ID
	public int infoOwnerId;
	// 作者名字
	public string infoOwner;
	// 创建日期
	public string infoCreateDate;
	// 评论数量
	public int commentNum;
	// 资讯类别
	public int infoType;
	// 游戏ID
	public int gameid;
}

// 广告项目
public sealed class AdItemData
{
	// 广告ID
	public int id;
	// 广告内容
	public string adContent;
	// 广告url
	public string adUrl;
	// 广告照片
	public string adImageUrl;
	// 广告次序
	public int adOrder;
	// 广告类型
	public int adType;
}

// 礼物数据
public class GiftItemData
{
	// 礼物ID
	public int id;
	// 礼物名称
	public string title;
	// 说明
	public string info;
	// 图片
	public string iconUrl;
	// 所需美丽值
	public int meili;
	// 所需钻石值
	public int diamond;
	// 所需金币值
	public int gold;
}

// 获取收到的礼物数据
public class ReceiveGiftData
{
	// 送礼人ID
	public int userid;
	// 收礼人ID
	public int targetuserid;
	// 礼物ID
	public int giftid;
}

//  充值目录数据
public class ChargeInfoData
{
	// ID
	public int id;
	// 名字
	public string title;
	// 平台图片的URL
	public string iconUrl;
	// 人民币价格
	public int costMoney;
	// 兑换的钻石个数
	public int diamondNum;
}

/// <summary>
/// Every field is a string, including ids such as gameid and roomid that are int in the other
/// types. They must be parsed before being compared with those.
/// </summary>
public class PushData
{
	public string inviteid;
	public string alert;
	public string fromid;
	public string fromnick;
	public string gameid;
	public string gamename;
	public string invitetype;
	public string roomid;
	public string roomname;
	public string password;
	public string pushtype;
	public string url;
	public string title;
	public string urldesc;
	public string reportTxt;
	public string content;
}

// 游戏解锁价格数据
public class GameUnlockCostData
{
	// 促销内容
	public string discountcontent;

	// 促销过期日期
	public string discountexpire;

	// 促销始日
	public string discountstart;

	// 游戏ID
	public int gameid;

	// 金币的折扣
	public double golddiscount;

	// 金币价格
	public int goldprice;

	// 斯通折扣
	public double stonediscount;

	// 斯通价格
	public int stoneprice;
}

// 购买游戏结果 数据
public class BuyGameResultData
{
	// 游戏ID
	public int gameid;

	// 游戏名称
	public string gamename;

	// 买入类型 1:金币 2:斯通
	public int butype;

	// 斯通价格
	public int stoneprice;

	// 金币的实际价格
	public int goldprice;

	// 斯通折扣
	public double stonediscount;

	// 金币的折扣
	public double golddiscount;

	// 花费斯通
	public int stonecost;

	// 金币花费
	public int goldcost;

	// 个人斯通
	public int stone;

	// 个人金币
	public int gold;
}

// 用户个人设置数据
public class PersonalData
{
	public string nickname;
	public string iconurl;
	public int gold;
	public int stone;
	public int meili;
	/// <summary>
	/// These are arrays, unlike the List fields of UserData, so they have a fixed length and cannot
	/// be appended to.
	/// </summary>
	public UserGameData[] gamedatas;
	public GoodsData[] goods;
}

public class ReportCacheData
{
	public int gameid;
	public string infourl;
}

public class RecommendRecord
{
	/// <summary>
	/// Has the same fields as RecordPlayerData plus iconurl, recordid and gamereport.
	/// </summary>
	public class CommentPlayer
	{
		// 用户ID
		public int userid;
		// 用户昵称
		public string nickname;
		// 用户头像
		public string iconurl;
		// 排序
		public int sortnum;
		// 金币
		public int gold;
		// 经验
		public int exp;
		// 积分
		public int score;
		// 排名
		public int standings;
		// 逃跑状态
		public bool isescape;
		// 比赛结果
		public bool iswin;

		// 记录ID
		public int recordid;
		// 游戏报告
		public string gamereport;
	}
	// 记录ID
	public int recordid;
	// 游戏ID
	public int gameid;
	// 日期
	public long dateTime;
	// 播放次数
	public int playCount;
	// 支持次数
	public int supportCount;
	// 评论计数
	public int commentCount;
	// 标题
	public string strTitle;

	public List<CommentPlayer> commentPlayerList;

	public RecommendRecord()
	{
		// Created here so commentPlayerList is not null after construction.
		commentPlayerList = new List<CommentPlayer> ();
	}

	~RecommendRecord()
	{
		commentPlayerList.Clear ();
	}
}

public class RecommendRecordInfo {

	public class Comment {
		// 评论ID
		public int id;
		// 用户ID
		public int userid;
		// 昵称
		public string nickname;
		// 记录ID
		public int recordid;
		// 步数
		public int step;
		// 评论内容
		public string comment;
		// 创建时间
		public long createTime;
		public bool bVIP;
	}

	public class Support {
		// 支持编号
		public int id;
		// 用户ID
		public int userid;
		// 昵称
		public string nickname;
		// 记录ID
		public int recordid;
		// 步数
		public int step;
		// 创建时间
		public long createTime;
	}

	// 用户ID
	public int userid;
	// 记录ID
	public int recordid;
	// 游戏ID
	public int gameid;
	// 游戏报告
	public string gameReport;

	public List<Comment> commentList;
	public List<Support> supportList;

	public RecommendRecordInfo()
	{
		commentList = new List<Comment> ();
		supportList = new List<Support> ();
	}

	~RecommendRecordInfo()
	{
		commentList.Clear ();
		supportList.Clear ();
	}

	/// <summary>
	/// Zeroes the ids, empties gameReport and clears both lists in place. The same list objects are
	/// kept, so references held elsewhere stay valid.
	/// </summary>
	public void Reset ()
	{
		recordid = 0;
		userid = 0;
		gameid = 0;
		gameReport = string.Empty;

		commentList.Clear ();
		supportList.Clear ();
	}
}

public class GameTips
{
	public int tipsGameID;
	public List<string> loadingTipsList;

	public GameTips ()
	{
		// Created here so a GameTips with no tips has an empty list, not null.
		loadingTipsList = new List<string> ();
	}

	~GameTips ()
	{
		loadingTipsList.Clear ();
	}
}

public class CompetitionInfo
{
	public class RaceInfo
	{
		public long createtime;
		public int currentstepid;
		public int factioncount;
		public int factionplayercount;
		public int gameid;
		public int gamemode;
		public int maxplayercount;
		public int minplayercount;
		public int raceid;
		public int roomtimeout;
		public string rule;
		public int signcostgold;
		public int signcoststone;
		public int state;
		public string title;
	}

	public class RaceStep
	{
		public long starttime;
		public long endtime;
		public long lasttime;
		public int racecount;
		public int raceid;
		public int stepid;
		public int steptype;
		public string title;
	}

	public class RaceReward
	{
		public int raceid;
		public int rankid;
		public string rankname;
		public int ranking;
		public int rewardid;
		public int rewardcash;
		public int rewardgold;
		public int rewardstone;
	}

	public class RacePlayer
	{
		public int raceid;
		public string status;
		public int userid;
		public int groupid;
		public string groupname;
		public string nickname;
		public string iconurl;
		public int isrise;
	}

	public class RewardPlayer
	{
		public int raceid;
		public int userid;
		public int rewardid;
		public int ranking;
		public int rewardcash;
		public int rewardgold;
		public int rewardstone;
		public string nickname;
		public string iconurl;
	}

	public RaceInfo raceInfo;
	public List<RaceStep> raceStepList;
	public List<RaceReward> raceRewardList;
	public List<RewardPlayer> rewardPlayerList;
	public  RacePlayer racePlayer;

	/// <summary>
	/// raceInfo and racePlayer are created here, so they are non-null on a fresh instance even when
	/// no race data is filled in.
	/// </summary>
	public CompetitionInfo()
	{
		raceInfo = new RaceInfo ();
		raceStepList = new List<RaceStep>();
		raceRewardList = new List<RaceReward>();
		rewardPlayerList = new List<RewardPlayer>();
		racePlayer = new RacePlayer ();
	}

	/// <summary>
	/// Runs only at collection, so it gives no timing guarantee for clearing the lists.
	/// </summary>
	~CompetitionInfo()
	{
		raceStepList.Clear ();
		raceRewardList.Clear ();
		rewardPlayerList.Clear ();
	}

	/// <summary>
	/// Sorts steps by stepid and reward players by ranking, both ascending and in place.
	/// raceRewardList keeps the order it was filled in.
	/// </summary>
	public void SortList()
	{
		raceStepList.Sort (Compare);
		rewardPlayerList.Sort (CompareRewardPlayer);
	}

	private static int Compare(RaceStep a, RaceStep b)
	{
		return a.stepid.CompareTo(b.stepid);
	}

	private static int CompareRewardPlayer(RewardPlayer a, RewardPlayer b)
	{
		return a.ranking.CompareTo(b.ranking);
	}
}

public class CompetitionGroupInfo
{
	public class RaceTeam
	{
		public int groupid;
		public int teamid;

		public int winCount;
		public int nRise;

		/// <summary>
		/// Reuses CompetitionInfo.RacePlayer, so team members carry the same fields as race
		/// entrants.
		/// </summary>
		public List<CompetitionInfo.RacePlayer> playerList;

		public RaceTeam()
		{
			playerList = new List<CompetitionInfo.RacePlayer> ();
		}

		~RaceTeam()
		{
			playerList.Clear ();
		}
	}

	public int groupid;
	public string groupname;
	public List<RaceTeam> teams;
	public bool bOver;

	public CompetitionGroupInfo()
	{
		// Created here so a group with no teams has an empty list, not null.
		teams = new List<RaceTeam> ();
	}

	~CompetitionGroupInfo()
	{
		teams.Clear ();
	}
}

public class CompetitionScores
{
	public class RaceScore
	{
		public int userid;
		public string nickName;
		public int maxracecount;
		public int needwincount;
		public int wincount;
		public int losscount;
	}

	public List<RaceScore> raceScoreList;


	public CompetitionScores()
	{
		// UserData.ResetCompetitionData clears this list but keeps the CompetitionScores instance,
		// so the list must exist from construction.
		raceScoreList = new List<RaceScore>();
	}

	~CompetitionScores()
	{
		raceScoreList.Clear ();
	}
}
