/*
 * Builds the end-of-game results panel. Start first resizes the panel for versus mode and for the
 * player count, then hides the unused rows. Either showGameResult or ShowGameOver then fills one
 * row per player in playerResultGroup with avatar, nickname, score and card counts. showGameResult
 * sorts the GameObject array itself. ShowGameOver takes an already ranked list of PlayerBean and
 * looks up each player's component by userid. Both pick a win or loss sound from whether the local
 * user is ranked first. ShowGameOver also enables a win or loss ad button, and that button's click
 * handler starts the ad.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Stones
{
    public class GameResult : MonoBehaviour
    {
        public GameObject allView;
        public GameObject vsView;
        public Text topInfo;
        public Text bottomInfo;
        public Text textNum4;
        public bool isVs;
        public int playerNum;
        /// <summary>
        /// sounds[0] plays when the local user ranks first or is not among the players, and
        /// sounds[1] plays otherwise, so the array needs at least two entries.
        /// </summary>
        public AlvaraAudioPlayer audioPlayer;
        public GameObject gameTime;
        public GameObject playerResultGroup;
        public GameObject game_experience;
        public GameObject game_golds;

        /// <summary>
        /// isOnlineGame decides between downloaded avatars and the robot sprite for other players,
        /// and picks the seat tie-break; isOnline only gates the ad buttons in ShowGameOver.
        /// </summary>
        public bool isOnlineGame;
        public bool isOnline;
        /// <summary>
        /// Seat number the online tie-break in showGameResult measures against.
        /// </summary>
        public int startSeat;

        #region 激励按钮

        /// <summary>
        /// btn_zlbh is enabled after a loss and btn_zsjl after a win; each click handler hands its
        /// own button to CommonFunc.PlayAds.
        /// </summary>
        public GameObject btn_zlbh;
        public GameObject btn_zsjl;

        #endregion

        // Use this for initialization
        void Start()
        {
            // The versus stretch runs before the player-count shrink below, so the two add up,
            // e.g. versus with two players changes the panel height by +100 − 150 = −50.
            if (isVs)
            {
                var allViewRect = allView.GetComponent<RectTransform>().sizeDelta;
                allViewRect.y += 100;
                allView.GetComponent<RectTransform>().sizeDelta = allViewRect;

                var playerResultRect = playerResultGroup.GetComponent<RectTransform>().sizeDelta;
                playerResultRect.y += 50;
                playerResultGroup.GetComponent<RectTransform>().sizeDelta = playerResultRect;

                vsView.SetActive(true);
            }

            // Rows 2 and 3 are the third and fourth result slots; each missing player removes 75
            // units from both the panel and the row group, e.g. 2 players remove 150.
            switch (playerNum)
            {
                case 2:
                    playerResultGroup.transform.GetChild(2).gameObject.SetActive(false);
                    playerResultGroup.transform.GetChild(3).gameObject.SetActive(false);
                    var allRectSizeTwo = allView.GetComponent<RectTransform>().sizeDelta;
                    allRectSizeTwo.y -= 150;
                    allView.GetComponent<RectTransform>().sizeDelta = allRectSizeTwo;
                    var groupSizeTwo = playerResultGroup.GetComponent<RectTransform>().sizeDelta;
                    groupSizeTwo.y -= 150;
                    playerResultGroup.GetComponent<RectTransform>().sizeDelta = groupSizeTwo;
                    break;
                case 3:
                    // With three players the third-ranked entry is placed in the fourth row (see
                    // the index mapping in ShowGameOver), so that row's label becomes 3 and row 2
                    // is the one hidden.
                    textNum4.text = "3";
                    playerResultGroup.transform.GetChild(2).gameObject.SetActive(false);
                    var allRectSize = allView.GetComponent<RectTransform>().sizeDelta;
                    allRectSize.y -= 75;
                    allView.GetComponent<RectTransform>().sizeDelta = allRectSize;
                    var groupSize = playerResultGroup.GetComponent<RectTransform>().sizeDelta;
                    groupSize.y -= 75;
                    playerResultGroup.GetComponent<RectTransform>().sizeDelta = groupSize;
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Reorders the caller's array in place, best first. Higher score wins. On equal scores,
        /// fewer cards wins. On equal cards, seats decide, with a rule that differs online and
        /// offline. The rows are then filled in that order.
        /// </summary>
        public void showGameResult(GameObject[] players)
        {
            GameObject temp = null;
            // Exchange sort: each later player j is compared with whoever currently holds slot i
            // and swapped in when j ranks higher. For example, scores 5, 9, 7 become 9, 5, 7, then
            // slot 1 swaps 5 and 7, giving 9, 7, 5.
            for (var i = 0; i < players.Length - 1; i++)
            {
                for (var j = i + 1; j < players.Length; j++)
                {
                    var first = players[i];
                    var second = players[j];
                    var fScript = first.GetComponent<Player>();
                    var sScript = second.GetComponent<Player>();
                    if (fScript.bean.score < sScript.bean.score)
                    {
                        temp = players[i];
                        players[i] = players[j];
                        players[j] = temp;
                    }
                    else if (fScript.bean.score == sScript.bean.score)
                    {
                        // Equal scores: a swap happens when the player at i holds more cards, so
                        // 12 points with 6 cards moves ahead of 12 points with 8.
                        if (fScript.bean.allCardNum() > sScript.bean.allCardNum())
                        {
                            temp = players[i];
                            players[i] = players[j];
                            players[j] = temp;
                        }
                        else if (fScript.bean.allCardNum() == sScript.bean.allCardNum())
                        {
                            // Online seat rule, where a swap moves player j ahead. If both seats
                            // are above startSeat or both are below it, the higher seat moves
                            // ahead. If i is above and j below, j moves ahead. If i sits on
                            // startSeat, j moves ahead. Any other combination leaves the order
                            // unchanged.
                            if (isOnlineGame)
                            {
                                var isChange = false;
                                if (fScript.bean.seatnum > startSeat && sScript.bean.seatnum > startSeat)
                                {
                                    //二者都比开始座位号大，座位号越小则越好
                                    if (fScript.bean.seatnum < sScript.bean.seatnum)
                                    {
                                        isChange = true;
                                    }
                                }
                                else if (fScript.bean.seatnum < startSeat && sScript.bean.seatnum < startSeat)
                                {
                                    //二者都比座位号小，则越接近开始座位号的越好
                                    if (fScript.bean.seatnum < sScript.bean.seatnum)
                                    {
                                        isChange = true;
                                    }
                                }
                                else if (fScript.bean.seatnum > startSeat && sScript.bean.seatnum < startSeat)
                                {
                                    //一个比开始座位号大、一个比开始座位号小，则越大的越好
                                    isChange = true;
                                }
                                else if (fScript.bean.seatnum == startSeat)
                                {
                                    //第一个座位号是开始座位号  则排在后面
                                    //此处因scriptfirst（fscript)和scriptsecond（sscript)的顺序，会跟据第一和第二是否发生变化，和是否是先手有关，此处修正
                                    isChange = true;
                                }
                                if (isChange)
                                {
                                    temp = players[i];
                                    players[i] = players[j];
                                    players[j] = temp;
                                }
                            }
                            else
                            {
                                // Offline, a swap happens when i's seat is lower, so the higher
                                // seat number ends up ahead.
                                if (fScript.bean.seatnum < sScript.bean.seatnum)
                                {
                                    temp = players[i];
                                    players[i] = players[j];
                                    players[j] = temp;
                                }
                            }
                        }
                    }
                }
            }
            // meInGame records that the local user is listed; firstIsMe records that the user is
            // ranked first. Together they choose the sound after the loop.
            var meInGame = false;
            var firstIsMe = false;

            Transform child = null;
            GameObject player;
            for (var i = 0; i < players.Length; i++)
            {
                player = players[i];
                var script = player.GetComponent<Player>();
                // Row i shows the player ranked i and is switched on here even if Start hid it, so
                // the array must not be longer than the number of rows.
                child = playerResultGroup.transform.GetChild(i);
                child.gameObject.SetActive(true);

                // The local user's avatar is always fetched from iconurl, online or not.
                if (script.bean.userid == NetManager.Instance().userData.userid)
                {
                    meInGame = true;
                    firstIsMe = i == 0;
                    var playerIcon = child.GetChild(0).gameObject;
                    var async = playerIcon.GetComponent<AsyncImageDownload>();
                    async.SetAsyncImage(script.bean.iconurl, playerIcon.GetComponent<Image>());
                }
                else
                {
                    if (isOnlineGame)
                    {
                        var playerIcon = child.GetChild(0).gameObject;
                        var async = playerIcon.GetComponent<AsyncImageDownload>();
                        async.SetAsyncImage(script.bean.iconurl, playerIcon.GetComponent<Image>());
                    }
                    else
                    {
                        var playerIcon = child.GetChild(0).gameObject;
                        // Offline opponents are robots and get the sprite of a prefab loaded from
                        // Resources on every row.
                        playerIcon.GetComponent<Image>().sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/robort").GetComponent<SpriteRenderer>().sprite;
                    }
                }

                // Row layout by child index: 0 avatar, 2/0 the marker shown only for the local
                // user, 3 nickname, 4 score with the 分 suffix, 5 to 9 the white, blue, green, red
                // and brown card counts.
                Text info = child.GetChild(3).GetComponent<Text>();
                child.GetChild(2).GetChild(0).gameObject.SetActive(false);
                if (script.bean.userid == NetManager.Instance().userData.userid)
                {
                    child.GetChild(2).GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    child.GetChild(2).GetChild(0).gameObject.SetActive(false);
                }
                info.text = script.bean.nickname;

                Text scoreNum = child.GetChild(4).GetComponent<Text>();
                scoreNum.text = script.bean.score + "分";

                Text whiteNum = child.GetChild(5).GetChild(0).GetComponent<Text>();
                whiteNum.text = script.bean.whiteCards.Count.ToString();
                Text blueNum = child.GetChild(6).GetChild(0).GetComponent<Text>();
                blueNum.text = script.bean.blueCards.Count.ToString();
                Text greenNum = child.GetChild(7).GetChild(0).GetComponent<Text>();
                greenNum.text = script.bean.greenCards.Count.ToString();

                Text redNum = child.GetChild(8).GetChild(0).GetComponent<Text>();
                redNum.text = script.bean.redCards.Count.ToString();
                Text brownNum = child.GetChild(9).GetChild(0).GetComponent<Text>();
                brownNum.text = script.bean.brownCards.Count.ToString();
            }

            // A spectator (local user not listed) hears the same sound as a winner.
            if (firstIsMe || !meInGame)
            {
                audioPlayer.playSound(audioPlayer.sounds[0]);
            }
            else
            {
                audioPlayer.playSound(audioPlayer.sounds[1]);
            }
        }

        /// <summary>
        /// 完成游戏交互
        /// </summary>
        public void ShowGameOver(List<PlayerBean> playerBeans, GameObject[] players)
        {
            //对已经排序的玩家数据进行操作，进行结果展示
            //进展中台面上玩家可能不够4人，展示时应该以玩家数据数组为准
            //在没有玩家时，隐藏掉
            switch (players.Length)
            {
                // Unused rows are hidden by the number of Player objects on the table, not by
                // playerBeans.Count; with three players row 3 is hidden here, then reopened for
                // the third entry below.
                case 2:
                    playerResultGroup.transform.GetChild(2).gameObject.SetActive(false);
                    playerResultGroup.transform.GetChild(3).gameObject.SetActive(false);
                    break;
                case 3:
                    playerResultGroup.transform.GetChild(3).gameObject.SetActive(false);
                    break;
                default:
                    break;
            }
            bool meInGame = false;
            bool firstIsMe = false;

            Transform child = null;
            PlayerBean curBean = null;
            // Ranking order comes from playerBeans, but every shown value is read from the
            // matching Player component's bean, not from curBean.
            for (var i = 0; i < playerBeans.Count; i++)
            {
                curBean = playerBeans[i];

                Player player = null;
                // Linear search by userid. If nothing matches, player is left as the last item's
                // component, and an empty players array leaves it null.
                foreach (var item in players)
                {
                    player = item.GetComponent<Player>();
                    if (player.bean.userid == curBean.userid)
                        break;
                }
                // With three players, ranks 0, 1 and 2 go to rows 0, 1 and 3, matching Start,
                // which hides row 2 and relabels row 3; in every other case rank i uses row i.
                child = playerResultGroup.transform.GetChild(i == 2 && players.Length == 3 ? 3 : i);
                child.gameObject.SetActive(true);

                if (player.bean.userid == NetManager.Instance().userData.userid)
                {
                    meInGame = true;
                    firstIsMe = i == 0;
                    var playerIcon = child.GetChild(0).gameObject;
                    var async = playerIcon.GetComponent<AsyncImageDownload>();
                    async.SetAsyncImage(player.bean.iconurl, playerIcon.GetComponent<Image>());
                }
                else
                {
                    if (isOnlineGame)
                    {
                        var playerIcon = child.GetChild(0).gameObject;
                        var async = playerIcon.GetComponent<AsyncImageDownload>();
                        async.SetAsyncImage(player.bean.iconurl, playerIcon.GetComponent<Image>());
                    }
                    else
                    {
                        var playerIcon = child.GetChild(0).gameObject;
                        playerIcon.GetComponent<Image>().sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/robort").GetComponent<SpriteRenderer>().sprite;
                    }
                }

                Text info = child.GetChild(3).GetComponent<Text>();
                child.GetChild(2).GetChild(0).gameObject.SetActive(false);
                if (player.bean.userid == NetManager.Instance().userData.userid)
                {
                    child.GetChild(2).GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    child.GetChild(2).GetChild(0).gameObject.SetActive(false);
                }
                info.text = player.bean.nickname;

                Text scoreNum = child.GetChild(4).GetComponent<Text>();
                scoreNum.text = player.bean.score + "分";

                Text whiteNum = child.GetChild(5).GetChild(0).GetComponent<Text>();
                whiteNum.text = player.bean.whiteCards.Count.ToString();
                Text blueNum = child.GetChild(6).GetChild(0).GetComponent<Text>();
                blueNum.text = player.bean.blueCards.Count.ToString();
                Text greenNum = child.GetChild(7).GetChild(0).GetComponent<Text>();
                greenNum.text = player.bean.greenCards.Count.ToString();

                Text redNum = child.GetChild(8).GetChild(0).GetComponent<Text>();
                redNum.text = player.bean.redCards.Count.ToString();
                Text brownNum = child.GetChild(9).GetChild(0).GetComponent<Text>();
                brownNum.text = player.bean.brownCards.Count.ToString();

            }

            // The win ad button needs isOnline, a first place for the local user and
            // CouldPlayAd(true); a spectator gets the win sound but no button. The loss button
            // needs isOnline and CouldPlayAd(false).
            if (firstIsMe || !meInGame)
            {
                audioPlayer.playSound(audioPlayer.sounds[0]);
                //自己赢，才会展示
                if (isOnline && firstIsMe && CommonFunc.CouldPlayAd(true))
                    btn_zsjl.SetActive(true);
                
            }
            else
            {
                audioPlayer.playSound(audioPlayer.sounds[1]);
                //自己输，不会展示
                if (isOnline && CommonFunc.CouldPlayAd(false))
                    btn_zlbh.SetActive(true);                
            }
        }
        #region 广告接口实现
        /// <summary>
        /// 展示双倍奖励广告(赢了才会被点击展示)
        /// </summary>
        public void Btn_ZSJL_Click()
        {
            // true selects the win-reward ad, and the button itself is passed along to
            // CommonFunc.PlayAds.
            CommonFunc.PlayAds(true, this.btn_zsjl);
        }

        /// <summary>
        /// 展示逆转奖励广告(输了才会被点击展示)
        /// </summary>
        public void Btn_ZLBH_Click()
        {
            CommonFunc.PlayAds(false, this.btn_zlbh);
        }
        #endregion
    }


}
