/*
 * Sets up and runs the table screen of the gem card game. Start adjusts the buttons for the
 * current GameMode and calls DelayStart, which initializes the table and starts a single, online,
 * replay or guide game. The fields hold the scene objects, the card and gem pools as data and as
 * GameObjects, the players and the turn state shared with the other partial files. Update runs the
 * turn countdown and cancels the local choice when it expires. The guide region steps through a
 * scripted tutorial, and ReceiveMessage filters room messages before passing them to the base
 * class's message holder.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using System;
using DG.Tweening;
using LitJson;
using System.Linq;
namespace Stones
{
    public partial class StonesGame : AlvaraGameControl
    {
        //动画过渡时间
        private const float AnimationTime_Init = 0.03f;

        //动画过渡时间
        private const float AnimationTime = 0.2f;

        //动画过渡时间
        private const float AnimationTime_openChooseBox = 0.1f;

        //认输按钮
		public GameObject btn_surrender;

        //退出按钮
		public GameObject btn_exit;

        //跳过按钮
        public GameObject btn_skipGuide;
        // 说话按钮
        public GameObject btn_speak;
        // 听声按钮
        public GameObject btn_listen;
        /// <summary>
        /// Private field that is set in the Inspector through SerializeField.
        /// </summary>
        [SerializeField]
        private GameObject btn_Chat;

        // 音频管理
        public AlvaraAudioPlayer audioPlayer;

        //开卡区间
		public GameObject cardGroup;

        //显示牌的区间
		public GameObject showCardsLayer;

        //玩家显示区
		public GameObject stonesLayer;

        //玩家显示区
		public GameObject playersLayer;

        //提交交易的按钮
		public GameObject btn_submit;

        //白色的宝石盘
		public GameObject stoneBox_white;

        //蓝色的宝石盘
		public GameObject stoneBox_blue;

        //绿色的宝石盘
		public GameObject stoneBox_green;

        //红色的宝石盘
		public GameObject stoneBox_red;

        //棕色的宝石盘
		public GameObject stoneBox_brown;

        //金色的宝石盘
		public GameObject stoneBox_gold;

        //游戏结束弹窗
		public GameObject view_gameOver;

        //结算界面最大筹码数字
        public GameObject label_stonesNum;

        //选择贵族弹窗
		public GameObject view_chooseNoble;

        //确认退出界面
		public GameObject view_SureExit;

        //结算界面-再来一局按钮
        public GameObject btn_again;

        //结算界面-分享记录按钮
        public GameObject btn_shareRecord;

        //赠送界面
        public GameObject view_sendGift;
        public GameObject watchPosition;
        public GameObject gameObject_whiteNum;
        public GameObject gameObject_blueNum;
        public GameObject gameObject_greenNum;
        public GameObject gameObject_redNum;
        public GameObject gameObject_brownNum;
        public GameObject gameObject_goldNum;

        /// <summary>
        /// The local player's reserved card objects; list position j matches cardGroup child 26 + j
        /// and card index 26 + j.
        /// </summary>
        private List<GameObject> cards_order = new List<GameObject>();
        /// <summary>
        /// Set from the guide data's firstseat in PrepareGuideScene.
        /// </summary>
        private int firstSeat = -1;


        //3级牌池数据
        private List<CardBean> cardBeans3;

        //2级牌池数据
        private List<CardBean> cardBeans2;

        //1级牌池数据
        private List<CardBean> cardBeans1;

        //宝石数据
        private StonesBean stoneBeans;

        //贵族数据
        private List<NobleCardBean> nobleBeans;

        // 当前出牌钮是否转换为Go
        private bool animated = false;

        /// <summary>
        /// Turn state shared across the partial files. Update and PostSelfChoose move it to Wait,
        /// AfterPlayerChoosed posts only during PlayerTurn, and it does not advance the turn at End
        /// or ChooseNoble.
        /// </summary>
        private GameState state;

        /// <summary>
        /// players is indexed by seat number, as PrepareGuideScene reads players[seatnum]. me is
        /// the local player's object; DelayStart treats me == null as a spectator when choosing the
        /// exit and surrender buttons.
        /// </summary>
        private GameObject[] players;
        private GameObject me;

        //3级牌池
        private List<GameObject> level3Cards;

        //2级牌池
        private List<GameObject> level2Cards;

        //1级牌池
        private List<GameObject> level1Cards;

        //白色的宝石list
        private List<GameObject> whiteStones;

        //蓝色的宝石list
        private List<GameObject> blueStones;

        //绿色的宝石list
        private List<GameObject> greenStones;

        //红色的宝石list
        private List<GameObject> redStones;

        //棕色的宝石list
        private List<GameObject> brownStones;

        //金色的宝石list
        private List<GameObject> goldStones;

        private int meSeat = -1;

        //当前场上3个给大家看的牌
        private GameObject[] showCards;

        //当前场上3个给大家看的贵族牌
        private GameObject[] showNobles;

        //选择的贵族牌
        private List<GameObject> nobles_choose;

        //今天的日期
        private long timeStamp = 0;
        //当前用户交易完宝的返回结果
        private bool forbidClick = false;

        //当前玩家是否可以继续换牌（规定1个回合中，最多可以换2张牌）
        private bool oneReach = false;

        //记录当前换牌的次数
        private int stepCount = 0;

        //游戏开始计时
        private DateTime dateStart;

        /// <summary>
        /// Seat whose turn it is; nextTurn wraps it at the rule's player count.
        /// </summary>
        private int index_turn = 0;

        //turn倒计时
        private float timeNow = 0f;
        /// <summary>
        /// Countdown fill image; while it is null, Update does not run the countdown.
        /// </summary>
        private Image img_turn;

        //以下部分是关于新手指导的程序
        public GameObject GuideView;
        public GameObject GuideView_downArrow;
        /// <summary>
        /// guidePageIndex selects the active child of GuideView, and guidePageStep counts clicks
        /// within that page.
        /// </summary>
        private int guidePageIndex = 0;
        private int guidePageStep = 0;

        public Sprite micOffSpr;

        #region 动作让玩家在桌面停顿5秒
        /// <summary>
        /// Counts timeNow down by frame time while it is positive; if players is null, the
        /// countdown is zeroed instead. The 5-second warning fires once, on the frame that crosses
        /// 5: with timeNow at 5.01 and a 0.016 s frame, 5.01 &gt; 5 and 4.994 &lt;= 5. At zero, a
        /// local choice still pending in PlayerTurn is cancelled and state becomes Wait. fillAmount
        /// is the remaining share of the room timeout, so 15 s left of 30 s gives 0.5.
        /// </summary>
        void Update()
        {
            if (timeNow > 0)
            {
                if (players == null)
                {
                    timeNow = 0;
                    return;
                }
                if (img_turn != null)
                {
                    //5秒时playsound提示
                    if (timeNow > 5 && timeNow - Time.deltaTime <= 5)
                    {
                        ShowToast("只剩5秒执行时间了!");
                        audioPlayer.playSound(audioPlayer.sounds[2]);
                    }
                    timeNow -= Time.deltaTime;
                    //倒计时结束后，取消选择
                    if (timeNow <= 0)
                    {
                        timeNow = 0;
                        if (state == GameState.PlayerTurn)
                        {
                            state = GameState.Wait;
                            CancelChoose();
                        }
                    }
                    img_turn.fillAmount = timeNow / GameRuleSetting.instance().room.timeout;
                }
            }
        }
        #endregion
        /// <summary>
        /// Registers the voice callback and copies the mode, then shows or hides the exit, voice,
        /// chat and skip buttons for that mode before DelayStart runs in the same frame.
        /// </summary>
        void Start()
        {
            //调用初始化
            GVoiceController.Instance().InitCallback(RefreshSpeakerStatus);
            mode = GameRuleSetting.instance().mode;
            if (GameRuleSetting.instance().mode == GameMode.Single) //单机游戏，使用多用户流程
            {
                //自身退出
                btn_exit.SetActive(true);
                btn_speak.SetActive(false);
                btn_listen.SetActive(false);
                // In Single mode the chat button is also hidden when isFromBaike is set on the
                // user data.
                if (NetManager.Instance().userData.isFromBaike)
                {
                    btn_Chat.SetActive(false);
                }
                //单机游戏不走UI刷新
            }
            else if (GameRuleSetting.instance().mode == GameMode.Online)
            {
                //语音
                if (GVoiceController.Instance().GetMicStatus())
                {
                    // Online, the mic and speaker buttons get On or Off sprites matching the voice
                    // controller's current status.
                    btn_speak.GetComponent<Image>().sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/btnMicOn").GetComponent<SpriteRenderer>().sprite;
                }
                else
                {
                    btn_speak.GetComponent<Image>().sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/btnMicOff").GetComponent<SpriteRenderer>().sprite;
                }
                if (GVoiceController.Instance().GetSpeakerStatus())
                {
                    btn_listen.GetComponent<Image>().sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/btnSpeakerOn").GetComponent<SpriteRenderer>().sprite;
                }
                else
                {
                    btn_listen.GetComponent<Image>().sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/btnSpeakerOff").GetComponent<SpriteRenderer>().sprite;
                }

            }
            else if (GameRuleSetting.instance().mode == GameMode.History)
            {
                btn_exit.SetActive(false);
                btn_speak.SetActive(false);
                btn_listen.SetActive(false);
                btn_Chat.SetActive(false);
                // 先隐藏语言发送相关按钮

            }
            else if (GameRuleSetting.instance().mode == GameMode.Guide)
            {
                btn_skipGuide.SetActive(true);
                btn_speak.SetActive(false);
                btn_listen.SetActive(false);
                btn_Chat.SetActive(false);

            }
            // DelayStart is called directly here; only its Guide branch waits.
            DelayStart();
        }
        /// <summary>
        /// Fits the transform and runs initGame, then starts the game by mode. Single starts at
        /// once, and Online and History register every room member as a player. Guide is delayed by
        /// AnimationTime through Invoke, so DelayStartGuide must keep that exact name.
        /// </summary>
        void DelayStart()
        {
            FitSpecialPhonesOfTransform(transform);
            initGame();
            if (GameRuleSetting.instance().mode == GameMode.Single)
            {
                StartSingleGame();
            }
            else if (GameRuleSetting.instance().mode == GameMode.Online)
            {
                foreach (RoomMemberData bean in NetManager.Instance().userData.roomMemberDataList)
                {
                    PlayerBean playerBean = new PlayerBean
                    {
                        userid = bean.userid,
                        nickname = bean.nickName,
                        iconurl = bean.iconUrl,
                        seatnum = bean.seatNum,
                        isonline = !bean.offLine,
                        isready = bean.readyStatus,
                    };
                    RefreshplayerState(playerBean);
                }

                // The exit button is shown only to a spectator (me null). Surrender is shown only
                // to a seated player in an online room whose maxnum is 2.
                btn_exit.SetActive(me == null);
                btn_surrender.SetActive(GameRuleSetting.instance().mode == GameMode.Online && GameRuleSetting.instance().room.maxnum == 2 && me != null);
                //在线模式下，如果你是旁观者，进来的时候，应该把声音开关设为关闭
                if (me == null)
                {
                    // A spectator's mic button starts with the off sprite.
                    btn_speak.GetComponent<Image>().sprite = micOffSpr;
                }
            }
            else if (GameRuleSetting.instance().mode == GameMode.History)
            {
                foreach (RoomMemberData bean in NetManager.Instance().userData.roomMemberDataList)
                {
                    PlayerBean playerBean = new PlayerBean
                    {
                        userid = bean.userid,
                        nickname = bean.nickName,
                        iconurl = bean.iconUrl,
                        seatnum = bean.seatNum,
                        isonline = !bean.offLine,
                        isready = bean.readyStatus,
                    };
                    RefreshplayerState(playerBean);
                }
            }  
            else if (GameRuleSetting.instance().mode == GameMode.Guide)
            {
                Invoke("DelayStartGuide", AnimationTime);
            }
        }
        /// <summary>
        /// 返回游戏回放的动画时长
        /// </summary>
        /// <returns></returns>
        public override float GetHistoryDuration()
        {
            return 2f;
        }
        #region 新手相关
        /// <summary>
        /// 进入界面的调用
        /// </summary>
        void DelayStartGuide()
        {
            PrepareGuideScene(0);
            btn_speak.SetActive(false);
            GuideView.SetActive(true);
            btn_Chat.SetActive(false);
            GuideView.transform.GetChild(guidePageIndex).gameObject.SetActive(true);
            state = GameState.PlayerTurn;
        }
        /// <summary>
        /// 准备教学场景
        /// </summary>
        /// <param name="guidePage">对应页码</param>
        private void PrepareGuideScene(int guidePage)
        {
            // Rebuilds the table from guide script guidePage. After ResetGame, the local user is
            // seated at 0 and a robot at 1. The SynData JSON then supplies each player's state,
            // the three card pools, the chip counts and the nobles, and the player whose userid
            // matches data.player is highlighted. The board objects are built only after this data
            // is in place, and then all six pile counters (15 to 20) and the player's own counter
            // are refreshed.
            ResetGame();
            PlayerBean playerBean = new PlayerBean
            {
                userid = NetManager.Instance().userData.userid,
                nickname = NetManager.Instance().userData.nickname,
                isonline = true,
                isready = true,
                iconurl = NetManager.Instance().userData.iconurl,
                seatnum = 0,
            };
            RefreshplayerState(playerBean);
            playerBean = new PlayerBean
            {
                userid = 10001,                                   
                nickname = "机器人1号",
                isonline = true,
                isready = true,
                iconurl = "",
                seatnum = 1,
            };
            RefreshplayerState(playerBean);
            // guideStrings holds one JSON script per index. Index 0 is loaded when the guide
            // opens, and index 1 is loaded on reaching guide page 3.
            SynData data = JsonMapper.ToObject<SynData>(DataResources.instance().guideStrings[guidePage]);
            firstSeat = data.firstseat;
            foreach (PlayerData player in data.players)
            {
                // seatnum indexes players directly, so each seat in the script must be one of the
                // seats filled above.
                var playerGameObject = players[player.seatnum];
                if (player.userid == data.player.userid)
                {
                    HighlightTurnPlayer(playerGameObject);
                }
                SynPlayerData(playerGameObject, player);
            }
            cardBeans3 = data.game.cardList.levelThree;
            cardBeans2 = data.game.cardList.levelTwo;
            cardBeans1 = data.game.cardList.levelOne;
            stoneBeans = new StonesBean()
            {
                white = data.game.chips.white,
                blue = data.game.chips.blue,
                green = data.game.chips.green,
                red = data.game.chips.red,
                brown = data.game.chips.brown,
                gold = data.game.chips.gold,
            };
            nobleBeans = data.game.nobleList;

            animated = false;

            initStoneCards();
            initStones();
            initShowNobles();
            SynShowCards(data.game.frontCard);
            showStonesNum(15);
            showStonesNum(16);
            showStonesNum(17);
            showStonesNum(18);
            showStonesNum(19);
            showStonesNum(20);
            ShowSelfStonesNum(false);
        }
        /// <summary>
        /// 新手页面点击
        /// </summary>
        public void Btn_click_guide()
        {
            StartNextGuideStep();
        }
        /// <summary>
        /// 进入下一个教学页面了
        /// </summary>
        private void StartNextGuidePage()
        {
            // Hides the current page and moves to the next one with the step reset to 0. On
            // reaching page 3 it loads the second guide scene before showing that page.
            GuideView.transform.GetChild(guidePageIndex).gameObject.SetActive(false);
            guidePageIndex++;
            guidePageStep = 0;
            if (guidePageIndex == 3)
            {
                PrepareGuideScene(1);
            }
            GuideView.transform.GetChild(guidePageIndex).gameObject.SetActive(true);
            state = GameState.PlayerTurn;
            HandleCardHighlight(true);
        }
        /// <summary>
        /// 执行教学当前页面内的下一个步
        /// </summary>
        private void StartNextGuideStep()
        {
            // guidePageStep is incremented before the switch, so the first click on a page handles
            // step 1 and case 0 is not reached from here. Page 0 moves on at its first click,
            // pages 1 and 2 move on at step 5, and step 5 of page 3 closes the guide. Each step in
            // between swaps which children of the page, and the down arrow, are visible.
            HandleCardHighlight(true); 
            guidePageStep++;
            var pageSelf = GuideView.transform.GetChild(guidePageIndex);
            switch (guidePageIndex)
            {
                case 0:
                    StartNextGuidePage();
                    break;
                case 1:
                    switch (guidePageStep)
                    {
                        case 0:
                            break;
                        case 1:
                            pageSelf.GetChild(1).gameObject.SetActive(false);
                            pageSelf.GetChild(2).gameObject.SetActive(true);
                            break;
                        case 2:
                            pageSelf.GetChild(2).gameObject.SetActive(false);
                            pageSelf.GetChild(3).gameObject.SetActive(true);
                            break;
                        case 3:
                            pageSelf.GetChild(0).gameObject.SetActive(false);
                            pageSelf.GetChild(3).gameObject.SetActive(false);
                            pageSelf.GetChild(4).gameObject.SetActive(true);
                            GuideView_downArrow.SetActive(true);
                            break;
                        case 4:
                            pageSelf.GetChild(4).gameObject.SetActive(false);
                            GuideView_downArrow.SetActive(false);
                            pageSelf.GetChild(5).gameObject.SetActive(true);
                            break;
                        case 5:
                            StartNextGuidePage();
                            break;
                    }
                    break;
                case 2:
                    switch (guidePageStep)
                    {
                        case 0:
                            break;
                        case 1:
                            pageSelf.GetChild(0).gameObject.SetActive(false);
                            pageSelf.GetChild(1).gameObject.SetActive(true);
                            pageSelf.GetChild(5).gameObject.SetActive(true);
                            GuideView_downArrow.SetActive(true);
                            break;
                        case 2:
                            pageSelf.GetChild(5).gameObject.SetActive(false);
                            pageSelf.GetChild(1).gameObject.SetActive(false);
                            GuideView_downArrow.SetActive(false);
                            pageSelf.GetChild(2).gameObject.SetActive(true);
                            break;
                        case 3:
                            pageSelf.GetChild(2).gameObject.SetActive(false);
                            pageSelf.GetChild(3).gameObject.SetActive(true);
                            pageSelf.GetChild(5).gameObject.SetActive(true);
                            GuideView_downArrow.SetActive(true);
                            break;
                        case 4:
                            pageSelf.GetChild(3).gameObject.SetActive(false);
                            pageSelf.GetChild(5).gameObject.SetActive(false);
                            GuideView_downArrow.SetActive(false);
                            pageSelf.GetChild(4).gameObject.SetActive(true);
                            break;
                        case 5:
                            StartNextGuidePage();
                            break;
                    }

                    break;
                case 3:
                    switch (guidePageStep)
                    {
                        case 0:
                            break;
                        case 1:
                            pageSelf.GetChild(0).gameObject.SetActive(false);
                            GuideView_downArrow.SetActive(true);
                            break;
                        case 2:
                            GuideView_downArrow.SetActive(false);
                            pageSelf.GetChild(1).gameObject.SetActive(true);
                            break;
                        case 3:
                            pageSelf.GetChild(1).gameObject.SetActive(false);
                            pageSelf.GetChild(2).gameObject.SetActive(true);
                            pageSelf.GetChild(3).gameObject.SetActive(true);
                            break;
                        case 4:
                            pageSelf.GetChild(3).gameObject.SetActive(false);
                            pageSelf.GetChild(2).gameObject.SetActive(false);
                            GuideView_downArrow.SetActive(true);
                            break;
                        case 5:
                            GuideView.SetActive(false);
                            break;

                    }
                    break;
            }
        }
        #endregion
        #region 认输相关业务
        /// <summary>
        /// 认输
        /// </summary>
        public void Btn_Surrender_Click()
        {
            // Sends a surrender message whose body is the local user id as text.
            var msg = new Dictionary<string, object>();
            msg.Add("code", (int)ReceiveMessageType.MessageType_SURRENDER);
            msg.Add("body", $"{NetManager.Instance().userData.userid}");
            NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(msg));
        }

        #endregion
        #region 原先DelayStart相关方法
        public void RefreshOnlineGamePlayers()
        {
            // Registers players in the same way as DelayStart's Online branch, but also passes
            // isvip.
            foreach (RoomMemberData bean in NetManager.Instance().userData.roomMemberDataList)
            {
                PlayerBean playerBean = new PlayerBean
                {
                    userid = bean.userid,
                    nickname = bean.nickName,
                    iconurl = bean.iconUrl,
                    seatnum = bean.seatNum,
                    isonline = !bean.offLine,
                    isready = bean.readyStatus,
                    isvip = bean.isvip,
                };
                RefreshplayerState(playerBean);
            }
        }

        public void ReceiveMessage(string message)
        {
            // Cheap shape check: anything not wrapped in braces is dropped before parsing.
            if (!message.StartsWith("{") || !message.EndsWith("}")) {
                return;
            }
            var message_ = JsonUtility.FromJson<ReceiveMessageBean>(message);
            if (message_ == null)
            {
                return;
            }
            // Messages this client posts carry fromserver false (see PostSelfChoose) and are
            // ignored here; only server messages go on.
            if (!message_.fromserver)
            {
                return;
            }
            // A data sync for another user is dropped. A sync for this user resets the base
            // message holder first, so the sync is held on its own after the reset.
            if (message_.code == ReceiveMessageType.MessageType_DATASYN)
            {
                var data = JsonMapper.ToObject<SynData>(message_.body);
                if (data.userid != NetManager.Instance().userData.userid)
                {
                    return;
                }
                base.ResetMessagesHolder();
            }
            base.HoldAMessage(message);
        }
        #endregion
    }
}
