/*
 * Plain data objects for the server protocol and game state: messages, cards, nobles, chips, users
 * and players, rule rows, rooms, player choices, sync snapshots and game-over results. Most are
 * Serializable so Unity can serialize their public fields. Stone counts use five colour fields
 * plus gold on chip types. PlayerBean keeps cards in one list per colour. PlayerData carries the
 * same kind of state under shorter names.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stones
{
    public class ReceiveMessageBean
    {
        public ReceiveMessageType code;
        public string body;
        public bool fromserver;
        public long timestamp;
    }

    [System.Serializable]
    public class NobleCardBean
    {
        public int id;
        public int score;
        public int white;
        public int blue;
        public int brown;
        public int red;
        public int green;
    }

    [System.Serializable]
    public class CardBean
    {
        public int id;
        public int level;
        public int score;
        public int fcolor;
        public int white;
        public int blue;
        public int brown;
        public int red;
        public int green;
        public bool isspecial;

		//需要的总数
		public int stonesNeed(){
			// Total stones a card costs, summing the five colours only. Example: white 2 and blue
			// 3 give 5.
			return white + blue + green+ red+ brown;
		}
    }

    [System.Serializable]
    public class StonesBean
    {
        public int white;
        public int blue;
        public int green;
        public int red;
        public int brown;
        public int gold;

		public int allStoneNum(){
			// Unlike CardBean.stonesNeed, this count includes gold. Example: white 2, red 1 and
			// gold 1 give 4.
			return white+blue+green+red+brown+gold;
		}
    }

    [System.Serializable]
    public class UserBean
    {
        public int userid;
        public string nickname;
        public string iconurl;
        public bool isvip;
    }

    [System.Serializable]
    public class PlayerBean: UserBean
    {
        public int seatnum;
        public bool isonline;
        public bool isready;
        public int score;

        public List<CardBean> whiteCards;
        public List<CardBean> blueCards;
        public List<CardBean> greenCards;
        public List<CardBean> redCards;
        public List<CardBean> brownCards;
        public StonesBean stones;
        public List<CardBean> wanteds;
        public List<NobleCardBean> nobles;

        public int exp;
        public int gold;
        public int standings;
		//当前牌的总数
		public int allCardNum(){
			// Counts cards in the five colour lists only, so wanteds and nobles are not included.
			// GameResult uses it as the first tie-break, where fewer cards rank higher.
			return whiteCards.Count + blueCards.Count + greenCards.Count + redCards.Count + brownCards.Count;
		}
    }

    /// <summary>
    /// One row of setup values for a given player count, taken from GameRulesData.player2, player3
    /// or player4; GameRuleSetting starts with the two-player row.
    /// </summary>
    [System.Serializable]
    public class GameRuleItem
    {
        public int num;
        public int noble;
        public int white;
        public int blue;
        public int green;
        public int red;
        public int brown;
        public int gold;
    }

    [System.Serializable]
    public class RoomBean
    {
        public int roomid;
        public string title;
        public int nownum;
        public int maxnum;
        public int timeout;
        public int status;
        public string chatid;
        //服务器地址
        public string host;
        public int port;
        public string domain;
    }

    [System.Serializable]
    public class ChooseResult
    {
        public int userid;
        public int action; //选择动作
        public int cardid;
        public int id;
        //（真实筹码）
        public int white;
        public int blue;
        public int green;
        public int red;
        public int brown;
        public int gold;
        public bool isrobot;
    }

    [System.Serializable]
    public class SynData
    {
        public GameData game;
        public List<PlayerData> players;
        public PlayerBean player; //针对个人的数据  
        public int timeout; //剩余时间
        public int action;  //动作类型
        public int firstseat; //下一个行动的玩家座位号
        public int userid; //关联的玩家ID
        public string msg; //如果需要提示的话，发送到客户端
    }

    /// <summary>
    /// Every collection is created up front, so a fresh instance has empty lists and a zeroed
    /// StonesBean rather than nulls.
    /// </summary>
    [System.Serializable]
    public class PlayerData
    {
        public int userid;
        public int seatnum;
        public int score;

        public List<CardBean> white = new List<CardBean>();
        public List<CardBean> blue = new List<CardBean>();
        public List<CardBean> green = new List<CardBean>();
        public List<CardBean> red = new List<CardBean>();
        public List<CardBean> brown = new List<CardBean>();

        public List<NobleCardBean> nobleList = new List<NobleCardBean>();

        public StonesBean chips = new StonesBean();

        public List<CardBean> book = new List<CardBean>();
    }


    [System.Serializable]
    public class GameOverData
    {
        public int surrenderPlayerId;
        public List<PlayerBean> playerlist;
        public int gamecosttime;
        public int countor;
    }

    public class SurrenderBean
    {
        //认输玩家
        public int playerId;
        //倒计时时间
        public int leftTime;
    }
}
