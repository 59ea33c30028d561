/*
 * Handles what follows a player's move in the Stones game: returning a stone of a given colour
 * from a player to the board, granting nobles whose card requirements a player meets, covering
 * players once someone reaches 15 points, and ending or resetting the game. judgeGameResult is the
 * hub. It asks PlayerMatchedNobles for qualifying nobles, then either animates one through
 * ReceiveNoble or, for the local player with several choices, opens ChooseNoble. In that case
 * ClickNoble and FinishChooseNoble complete the choice. The shared fields state, oneReach and
 * index_turn decide when InvokeGameOver is scheduled, and GameOver fills the result panel
 * differently for Single, Online/History and Guide modes. ResetGame destroys the board objects and
 * blanks every player's bean, so ContinueGame can start a fresh single-player game.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;
using UnityEngine.SceneManagement;

namespace Stones
{
    public partial class StonesGame : AlvaraGameControl
    {
        /// <summary>
        /// 给玩家一个石头
        /// </summary>
        /// <returns>The stone.</returns>
        /// <param name="thePlayer">The player.</param>
        /// <param name="theIndex">The index.</param>
        GameObject PayStone(GameObject thePlayer, int theIndex)
        {
            // Spawns a new stone at the player's position and tweens it to its colour's slot on
            // the board. It also takes one stone of that colour off the player's bean, so the
            // player's count and the board's stone list change together.
            GameObject tempStone = Object.Instantiate(Resources.Load("Prefabs/Stones/stone")) as GameObject;
            Image tempImage = tempStone.GetComponent<Image>();
            // 隐藏底部边框
            GameObject tempBorder = tempStone.transform.GetChild(0).gameObject;
            // Child 0 of the stone prefab is its bottom border; it starts hidden and is the same
            // child that gets the DeleteStone callback below.
            tempBorder.SetActive(false);
            // 移动到玩家位置
            tempStone.transform.SetParent(stonesLayer.transform, false);
            // The stone starts at the player's local position inside stonesLayer, which is where
            // the move tween below begins.
            tempStone.transform.localPosition = thePlayer.transform.localPosition;
            Stone tempStoneScript = tempStone.GetComponent<Stone>();
            tempStoneScript.index = theIndex;
            // Index 20 (the gold case in the switch below) gets no click callbacks, so a gold
            // stone placed this way can't be clicked or deleted; indices 15 to 19 can.
            if (theIndex != 20)
            {
                tempStoneScript.clickCallBack = clickStone;
                // 底部边框
                tempStone.transform.GetChild(0).GetComponent<DeleteStone>().clickCallBack = clickDeleteStone;
            }

            // 设置最终位置
            Transform tempTrans = cardGroup.transform.GetChild(tempStoneScript.index);
            // The target slot is the cardGroup child with the same index as the stone, e.g. index
            // 17 uses child 17, before ChangeStonePosition offsets it.
            Vector3 tempPos = tempTrans.localPosition;

            // 获取当前玩家的bean
            Player script = thePlayer.GetComponent<Player>();
            // Cases 15 to 20 each set the sprite, compute the offset from the colour list's count
            // before adding, decrement that colour on the player's bean, append the stone and
            // refresh that colour's counter. Any other index leaves sprite, lists and counts
            // untouched.
            switch (theIndex)
            {
                case 15:
                    // Sprites are taken from the SpriteRenderer of a prefab under
                    // Resources/Prefabs/Stones/Image; each colour has its own prefab.
                    tempImage.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/whiteStone").GetComponent<SpriteRenderer>().sprite;
                    // The count is read before whiteStones.Add, so the first white stone passes 0
                    // to ChangeStonePosition, the second passes 1, and so on.
                    tempPos = ChangeStonePosition(tempPos, whiteStones.Count);
                    script.bean.stones.white--;
                    whiteStones.Add(tempStone);
                    showStonesNum(15);
                    break;
                case 16:
                    tempImage.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/blueStone").GetComponent<SpriteRenderer>().sprite;
                    tempPos = ChangeStonePosition(tempPos, blueStones.Count);
                    script.bean.stones.blue--;
                    blueStones.Add(tempStone);
                    showStonesNum(16);
                    break;
                case 17:
                    tempImage.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/greenStone").GetComponent<SpriteRenderer>().sprite;
                    tempPos = ChangeStonePosition(tempPos, greenStones.Count);
                    script.bean.stones.green--;
                    greenStones.Add(tempStone);
                    showStonesNum(17);
                    break;
                case 18:
                    tempImage.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/redStone").GetComponent<SpriteRenderer>().sprite;
                    tempPos = ChangeStonePosition(tempPos, redStones.Count);
                    script.bean.stones.red--;
                    redStones.Add(tempStone);
                    showStonesNum(18);
                    break;
                case 19:
                    tempImage.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/brownStone").GetComponent<SpriteRenderer>().sprite;
                    tempPos = ChangeStonePosition(tempPos, brownStones.Count);
                    script.bean.stones.brown--;
                    brownStones.Add(tempStone);
                    showStonesNum(19);
                    break;
                case 20:
                    tempImage.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/yellowStone").GetComponent<SpriteRenderer>().sprite;
                    tempPos = ChangeStonePosition(tempPos, goldStones.Count);
                    script.bean.stones.gold--;
                    goldStones.Add(tempStone);
                    showStonesNum(20);
                    break;
                default:
                    break;
            }
            // ShowSelfStonesNum runs only when the paying player is the local one.
            if (me == thePlayer)
            {
                ShowSelfStonesNum(false);
            }
            AlvaraAudioPlayer alvaraAudioPlayer = tempStone.GetComponent<AlvaraAudioPlayer>();
            // sounds[1] must exist on the stone prefab's AlvaraAudioPlayer, or this indexing
            // throws.
            alvaraAudioPlayer.playSound(alvaraAudioPlayer.sounds[1]);
            //移动到最终位置
            tempStone.transform.DOMove(transform.TransformPoint(tempPos), AnimationTime);
            //刷新视图
            RefreshPlayerView(thePlayer);

            // The stone is returned while its move tween is still running, so callers get it
            // before it reaches the board.
            return tempStone;
        }

        /// <summary>
        /// 判定玩家游戏结果
        /// </summary>
        /// <returns>The game result.</returns>
        /// <param name="thePlayer">The player.</param>
        Sequence judgeGameResult(GameObject thePlayer)
        {
            // Returns the noble animation Sequence when one is started, and null otherwise.
            // Callers must check for null before chaining on the result.
            Player playerScript = thePlayer.GetComponent<Player>();
            // A null result means no noble qualifies; the branches below treat null and a
            // non-empty list as the only two cases.
            List<GameObject> matchedNobles = PlayerMatchedNobles(thePlayer);
            // Online and History always return here. Exactly one matching noble is animated;
            // several matching nobles lead to nothing. No match only updates oneReach and the
            // covers, and game over is never scheduled on this path.
            if (GameRuleSetting.instance().mode == GameMode.Online || GameRuleSetting.instance().mode == GameMode.History)
            {
                if (matchedNobles != null)
                {
                    if (matchedNobles.Count == 1)
                    {
                        // 直接拿到该贵族牌
                        GameObject noble = matchedNobles[0];
                        // 执行获取贵族牌的动画
                        return ReceiveNoble(thePlayer, noble, false);
                    }
                }
                else
                {
                    int score = playerScript.bean.score;
                    // 15 points is the threshold. oneReach is cleared only by ResetGame in this
                    // file, so once set, later players are covered too, even with fewer points.
                    if (score >= 15)
                    {
                        // 表示有人得了15分
                        oneReach = true;
                    }
                    // 遮罩显示与否
                    if (oneReach)
                    {
                        coverPlayer(true, thePlayer);
                    }
                }
                return null;
            }
            if (matchedNobles != null)
            {
                // Several nobles qualify. A player other than the local one takes the first in
                // showNobles order without choosing, while the local player gets the chooser.
                if (matchedNobles.Count > 1)
                {
                    // 如果是本机玩家则显示选择贵族框
                    if (thePlayer != me || GameRuleSetting.instance().mode == GameMode.History)
                    {
                        Sequence tempSequence = ReceiveNoble(thePlayer, matchedNobles[0], false);
                        // ReceiveNoble already assigns its own onComplete, and += chains this
                        // handler after it, so ReceiveNoble's score and turn logic runs first. The
                        // state != End guard then stops a second InvokeGameOver when that handler
                        // has already ended the game, as it does in Single mode on the last
                        // index_turn or in Guide mode once oneReach is set.
                        tempSequence.onComplete += delegate ()
                        {
                            int score = playerScript.bean.score;
                            if (score >= 15)
                            {
                                // 表示有人得了15分
                                oneReach = true;
                            }
                            // 遮罩显示与否
                            if (oneReach)
                            {
                                coverPlayer(true, thePlayer);
                                // 游戏结束判定
                                if (state != GameState.End && index_turn == GameRuleSetting.instance().gameRule.num - 1)
                                {
                                    state = GameState.End;
                                    Invoke("InvokeGameOver", 0.4f);
                                }
                            }
                        };
                        return tempSequence;
                    }
                    else
                    {
                        // The chooser leaves the game in GameState.ChooseNoble and no Sequence is
                        // returned; the flow resumes in ClickNoble.
                        ChooseNoble(matchedNobles);
                    }
                }
                else
                {
                    // With exactly one noble, it is animated and the same 15-point and game-over
                    // check as above is chained after ReceiveNoble's own handler.
                    Sequence tempSequence = ReceiveNoble(thePlayer, matchedNobles[0], false);
                    tempSequence.onComplete += delegate ()
                    {
                        int score = playerScript.bean.score;
                        if (score >= 15)
                        {
                            // 表示有人得了15分
                            oneReach = true;
                        }
                        // 遮罩显示与否
                        if (oneReach)
                        {
                            coverPlayer(true, thePlayer);
                            // 游戏结束判定
                            if (state != GameState.End && index_turn == GameRuleSetting.instance().gameRule.num - 1)
                            {
                                state = GameState.End;
                                Invoke("InvokeGameOver", 0.4f);
                            }
                        }
                    };
                    return tempSequence;
                }
            }
            else
            {
                // When no noble qualifies, the check runs at once instead of after an animation.
                int score = playerScript.bean.score;
                if (score >= 15)
                {
                    // 表示有人得了15分
                    oneReach = true;
                }
                // 遮罩显示与否
                if (oneReach)
                {
                    coverPlayer(true, thePlayer);
                    // 游戏结束判定
                    if (index_turn == GameRuleSetting.instance().gameRule.num - 1)
                    {
                        state = GameState.End;
                        // Invoke looks the method up by name after 0.4 seconds, so renaming
                        // InvokeGameOver would make this call find nothing.
                        Invoke("InvokeGameOver", 0.4f);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 玩家满足条件的贵族集合
        /// </summary>
        /// <returns>The matched nobles.</returns>
        /// <param name="thePlayer">The player.</param>
        List<GameObject> PlayerMatchedNobles(GameObject thePlayer)
        {
            // Collects every displayed noble whose five colour requirements are met or exceeded by
            // the player's owned card counts; gold is not compared. The list is created only on
            // the first match, so the result is null, never empty, when nothing qualifies.
            Player playerScript = thePlayer.GetComponent<Player>();
            List<GameObject> matchedNobles = null;
            // 遍历拥有的卡牌，满足条件的进行记录
            foreach (GameObject noble in showNobles)
            {
                // Empty slots in showNobles hold null and are skipped.
                if (noble != null)
                {
                    Noble nobleScript = noble.GetComponent<Noble>();
                    int tempWhiteNum = playerScript.bean.whiteCards.Count;
                    int tempBlueNum = playerScript.bean.blueCards.Count;
                    int tempGreenNum = playerScript.bean.greenCards.Count;
                    int tempRedNum = playerScript.bean.redCards.Count;
                    int tempBrownNum = playerScript.bean.brownCards.Count;
                    bool lowerWhite = tempWhiteNum >= nobleScript.bean.white;
                    bool lowerBlue = tempBlueNum >= nobleScript.bean.blue;
                    bool lowerGreen = tempGreenNum >= nobleScript.bean.green;
                    bool lowerRed = tempRedNum >= nobleScript.bean.red;
                    bool lowerBrown = tempBrownNum >= nobleScript.bean.brown;
                    // Example: a noble needing 3 white and 3 blue, with the other colours at 0,
                    // matches a player holding 3 white and 4 blue cards, but not one holding 2
                    // white and 5 blue.
                    if (lowerWhite && lowerBlue && lowerGreen && lowerRed && lowerBrown)
                    {
                        if (matchedNobles == null)
                        {
                            matchedNobles = new List<GameObject>();
                        }
                        matchedNobles.Add(noble);
                    }
                }
            }
            return matchedNobles;
        }

        /// <summary>
        /// 选择贵族
        /// </summary>
        /// <param name="nobles">Nobles.</param>
        void ChooseNoble(List<GameObject> nobles)
        {
            // GameState.ChooseNoble is the state ClickNoble requires before it accepts a click.
            state = GameState.ChooseNoble;
            view_chooseNoble.SetActive(true);
            // Moving the panel to the last sibling draws it above the other children of its
            // parent.
            view_chooseNoble.transform.SetAsLastSibling();
            // The same list object is stored, so ClickNoble's Remove also changes the list the
            // caller passed in.
            nobles_choose = nobles;
            for (int i = 0; i < nobles.Count; i++)
            {
                GameObject noble = nobles[i];
                Noble nobleScript = noble.GetComponent<Noble>();
                nobleScript.clickable = true;
                int index = i;
                // Slot mapping: two nobles go to panel children 0 and 2, leaving the middle slot
                // empty; three nobles fill 0, 1 and 2.
                if (nobles.Count == 2 && i == 1)
                {
                    index = 2;
                }
                Transform target = view_chooseNoble.transform.GetChild(index);
                // Nobles are enlarged by about 1.27 while in the chooser; FinishChooseNoble sets
                // the scale back to 1.
                noble.transform.localScale = new Vector3(1.27272727f, 1.27272727f, 1);
                // worldPositionStays keeps the on-screen spot during reparenting; the next line
                // then snaps the noble to its slot's local position.
                noble.transform.SetParent(view_chooseNoble.transform, true);
                noble.transform.localPosition = target.localPosition;
            }
        }

        /// <summary>
        /// 选择哪个贵族
        /// </summary>
        /// <param name="nobleScript">Noble script.</param>
        void ClickNoble(Noble nobleScript)
        {
            // Replays ignore noble clicks. In the ChooseNoble branch the order matters. The picked
            // noble is removed from nobles_choose before FinishChooseNoble, so only the unpicked
            // nobles return to the board. ReceiveNoble gets needNext true, so in Single mode the
            // next turn starts after the animation.
            if (GameRuleSetting.instance().mode == GameMode.History)
            {
                return;
            }
            // 需要在操作等待的情况下才能点击
            if (state == GameState.ChooseNoble)
            {
                // 移除选择的贵族
                nobles_choose.Remove(nobleScript.gameObject);
                // 获取所选择的贵族
                ReceiveNoble(me, nobleScript.gameObject, true);
                // 贵族选择完成
                FinishChooseNoble();
                // The pick is packed as a MessageType_POST_PICKCARD message with fromserver false
                // and a JSON body holding action 5, the local userid and the noble's index. It is
                // built in every mode except History but sent only in Online.
                Dictionary<string, object> tempDic = new Dictionary<string, object>();
                tempDic.Add("code", (int)ReceiveMessageType.MessageType_POST_PICKCARD);
                tempDic.Add("fromserver", false);
                ChooseResult res = new ChooseResult() { action = 5, userid = NetManager.Instance().userData.userid, cardid = nobleScript.index };
                tempDic.Add("body", JsonMapper.ToJson(res));
                if (GameRuleSetting.instance().mode == GameMode.Online)
                {
                    // 服务端房间处理广播
                    NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(tempDic));
                }
            }
        }

        /// <summary>
        /// 选择贵族完成
        /// </summary>
        void FinishChooseNoble()
        {
            // Hides the chooser and returns state to Wait before the remaining nobles are put
            // back.
            view_chooseNoble.SetActive(false);
            state = GameState.Wait;
            foreach (GameObject noble in nobles_choose)
            {
                Noble nobleScript = noble.GetComponent<Noble>();
                nobleScript.clickable = false;
                // A noble's board slot is cardGroup child 21 plus its index, e.g. index 2 returns
                // to child 23.
                Transform target = cardGroup.transform.GetChild(21 + nobleScript.index);
                noble.transform.localScale = new Vector3(1, 1, 1);
                noble.transform.SetParent(stonesLayer.transform, true);
                noble.transform.localPosition = target.localPosition;
            }
            // Clearing nobles_choose means this method may run only once per ChooseNoble call; a
            // second call would iterate a null list.
            nobles_choose = null;
        }

        /// <summary>
        /// 显示获取贵族动画
        /// </summary>
        /// <param name="thePlayer">The player.</param>
        /// <param name="theNoble">The noble.</param>
        /// <param name="needNext">If set to <c>true</c> need next.</param>
        Sequence ReceiveNoble(GameObject thePlayer, GameObject theNoble, bool needNext)
        {
            // Raises the noble to the front of its siblings before it is reparented and animated.
            theNoble.transform.SetAsLastSibling();
            // 给玩家加上积分
            Noble nobleScript = theNoble.GetComponent<Noble>();
            // Score and the player's noble list change immediately, before the animation; only the
            // view refresh, the destruction and the 15-point check wait for onComplete.
            Player playerScript = thePlayer.GetComponent<Player>();
            // 玩家信息状态
            playerScript.bean.nobles.Add(nobleScript.bean);
            // 玩家分数增加
            playerScript.bean.score += nobleScript.bean.score;
            // 将贵族牌移动到玩家层方便最后回收删除
            theNoble.transform.SetParent(playersLayer.transform, true);
            // 贵族移动到最终玩家位置
            Sequence mySequence = DOTween.Sequence();
            // Timeline: move to this object's position over AnimationTime, grow to scale 2 in 0.5
            // s, hold 0.5 s, move to the player over AnimationTime, then shrink to 0 over
            // AnimationTime. With an AnimationTime of 0.5 that totals 2.5 s.
            mySequence.Append(theNoble.transform.DOMove(transform.position, AnimationTime));
            mySequence.Append(theNoble.transform.DOScale(2, 0.5F));
            mySequence.AppendInterval(0.5F);
            mySequence.Append(theNoble.transform.DOMove(thePlayer.transform.position, AnimationTime));
            mySequence.Append(theNoble.transform.DOScale(0, AnimationTime));
            // 贵族移动完成
            mySequence.onComplete = delegate ()
            {
                // 刷新视图
                RefreshPlayerView(thePlayer);
                // 删除贵族牌
                Object.Destroy(theNoble);
                // 玩家分数
                int score = playerScript.bean.score;
                // By now the score already includes the noble's points, added when ReceiveNoble
                // started.
                if (score >= 15)
                {
                    // 表示有人得了15分
                    oneReach = true;
                }
                // 遮罩显示与否
                if (oneReach)
                {
                    coverPlayer(true, thePlayer);
                    // In Single mode the last index_turn ends the game. Otherwise state returns to
                    // Wait and, if needNext is set, the next turn starts. In this file only
                    // ClickNoble passes needNext true.
                    if (GameRuleSetting.instance().mode == GameMode.Single)
                    {
                        // 游戏结束判定
                        if (index_turn == GameRuleSetting.instance().gameRule.num - 1)
                        {
                            state = GameState.End;
                            Invoke("InvokeGameOver", 0.4f);
                        }
                        // 请求下一轮
                        else
                        {
                            state = GameState.Wait;
                            if (needNext)
                            {
                                nextTurn();
                            }
                        }
                    }
                    // Guide mode ends as soon as oneReach is set, without waiting for the last
                    // index_turn.
                    if (GameRuleSetting.instance().mode == GameMode.Guide)
                    {
                        // 游戏结束
                        state = GameState.End;
                        Invoke("InvokeGameOver", 0.4f);
                    }
                }
                else
                {
                    // Without oneReach, only Single mode moves on; Guide, Online and History do
                    // nothing further here.
                    if (GameRuleSetting.instance().mode == GameMode.Single)
                    {
                        // 请求下一轮
                        state = GameState.Wait;
                        if (needNext)
                        {
                            nextTurn();
                        }
                    }
                }
            };
            // The Sequence is returned with its onComplete assigned. Callers that need more work
            // add handlers with += rather than assigning, which would drop the turn logic above.
            return mySequence;
        }

        /// <summary>
        ///  执行游戏结束
        /// </summary>
        void InvokeGameOver()
        {
            // Passes null: every call path to InvokeGameOver in this file runs in Single or Guide
            // mode, and those branches of GameOver never read result.
            GameOver(null);
        }

        /// <summary>
        /// 显示玩家遮罩
        /// </summary>
        /// <param name="isCover">If set to <c>true</c> is cover.</param>
        /// <param name="thePlayer">The player.</param>
        void coverPlayer(bool isCover, GameObject thePlayer)
        {
            // Child 3 of each player object is its cover. Passing false uncovers everyone and
            // ignores thePlayer, which is why GameOver can pass null.
            if (isCover)
            {
                // Single mode covers players in array order, from the first up to and including
                // thePlayer, then stops.
                if (GameRuleSetting.instance().mode == GameMode.Single)
                {
                    foreach (GameObject player in players)
                    {
                        Transform tempCoverTransform = player.transform.GetChild(3);
                        tempCoverTransform.gameObject.SetActive(true);
                        if (player == thePlayer)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    foreach (GameObject player in players)
                    {
                        // 如果触发方的座次号 > 起始座次号，则在触发方座次号之前的位置均显示遮罩（包括触发方）
                        if (thePlayer.GetComponent<Player>().bean.seatnum > firstSeat)
                        {
                            // When the trigger seat is after firstSeat, the contiguous range is
                            // covered. For example, firstSeat 1 and trigger seat 3 covers seats 1,
                            // 2 and 3.
                            if (player.GetComponent<Player>().bean.seatnum >= firstSeat && player.GetComponent<Player>().bean.seatnum <= thePlayer.GetComponent<Player>().bean.seatnum)
                            {
                                Transform tempCoverTransform = player.transform.GetChild(3);
                                tempCoverTransform.gameObject.SetActive(true);
                            }
                        }
                        else
                        {
                            // When the trigger seat equals firstSeat, only the trigger is covered,
                            // and the loop ends on the first player examined.
                            if (thePlayer.GetComponent<Player>().bean.seatnum == firstSeat)
                            {
                                Transform tempCoverTransform = thePlayer.transform.GetChild(3);
                                tempCoverTransform.gameObject.SetActive(true);
                                break;
                            }
                            else
                            {
                                // A trigger seat before firstSeat means the order wrapped round.
                                // Seats from firstSeat upward and from the lowest up to the
                                // trigger are covered. For example, firstSeat 2 and trigger seat
                                // 0, among seats 0 to 3, covers 2, 3 and 0 but not 1.
                                if (player.GetComponent<Player>().bean.seatnum >= firstSeat || player.GetComponent<Player>().bean.seatnum <= thePlayer.GetComponent<Player>().bean.seatnum)
                                {
                                    Transform tempCoverTransform = player.transform.GetChild(3);
                                    tempCoverTransform.gameObject.SetActive(true);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (GameObject player in players)
                {
                    Transform tempCoverTransform = player.transform.GetChild(3);
                    tempCoverTransform.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// All over
        /// </summary>
        void GameOver(GameOverData result)
        {
            // Shows the result panel and sets End, then clears covers and the turn highlight.
            // result is read only in the Online/History branch, so null is accepted in the other
            // modes.
            view_gameOver.SetActive(true);
            state = GameState.End;
            // 隐藏所有玩家的遮罩
            coverPlayer(false, null);
            // 取消当前玩家高亮
            HighlightTurnPlayer(null);
            // 游戏时长显示
            string strTime = null;
            // strTime starts null, and C# concatenation treats null as empty, so each part is
            // added only when non-zero. A game under one second leaves it null, which shows as
            // nothing in the final text.
            if (GameRuleSetting.instance().mode == GameMode.Single)
            {
                // 重新设置开始座次号
                view_gameOver.GetComponent<GameResult>().startSeat = 0;
                // 重新设置玩家数量
                view_gameOver.GetComponent<GameResult>().playerNum = players.Length;
                // 用时
                System.TimeSpan tempSpan = System.DateTime.Now - dateStart;
                // Single mode measures wall-clock time since dateStart; for example, 1 h 2 min 5 s
                // becomes 1小时2分钟5秒.
                if (tempSpan.Hours > 0)
                {
                    strTime += tempSpan.Hours + "小时";
                }
                if (tempSpan.Minutes > 0)
                {
                    strTime += tempSpan.Minutes + "分钟";
                }
                if (tempSpan.Seconds > 0)
                {
                    strTime += tempSpan.Seconds + "秒";
                }
                List<PlayerBean> allPlayers = new List<PlayerBean>();
                foreach (GameObject player in players)
                {
                    allPlayers.Add(player.GetComponent<Player>().bean);
                }
                // 设置本机状态
                Text exp = view_gameOver.transform.GetChild(0).GetChild(3).GetChild(0).GetComponent<Text>();
                // Single mode has no server rewards, so experience, diamonds and ranking all show
                // +0.
                exp.text = "+0";
                Text diamond = view_gameOver.transform.GetChild(0).GetChild(3).GetChild(1).GetComponent<Text>();
                diamond.text = "+0";
                Text ranking = view_gameOver.transform.GetChild(0).GetChild(3).GetChild(2).GetComponent<Text>();
                ranking.text = "+0";
                GameObject[] allPlayer = new GameObject[players.Length];
                // The results view gets its own array copy, so reordering there leaves the players
                // array itself unchanged.
                players.CopyTo(allPlayer, 0);
                view_gameOver.GetComponent<GameResult>().showGameResult(allPlayer);
            }
            else if (GameRuleSetting.instance().mode == GameMode.Online || GameRuleSetting.instance().mode == GameMode.History)
            {
                // A non-zero surrenderPlayerId marks a surrender. With meSeat at -1, the toast
                // names the surrendering player by 1-based position in players, and says position
                // 1 when the id isn't found. Otherwise it says whether you or the opponent gave
                // up.
                if (result.surrenderPlayerId != 0)
                {
                    if (meSeat == -1)
                    {
                        int playerIdx = 0;
                        for (int i = 0; i < players.Length; i++)
                        {
                            Player script = players[i].GetComponent<Player>();
                            if (script.bean.userid == result.surrenderPlayerId)
                            {
                                playerIdx = i;
                                break;
                            }
                        }
                        ShowToast((playerIdx + 1) + "号玩家认输了");
                    }
                    else
                    {
                        if (result.surrenderPlayerId == NetManager.Instance().userData.userid)
                        {
                            ShowToast("你认输了");
                        }
                        else
                        {
                            ShowToast("对方认输了");
                        }
                    }
                }
                // 重新设置开始座次号
                view_gameOver.GetComponent<GameResult>().startSeat = firstSeat;
                // isOnlineGame is set for both Online and History, while isOnline is true only for
                // live Online games.
                view_gameOver.GetComponent<GameResult>().isOnlineGame = true;
                view_gameOver.GetComponent<GameResult>().isOnline = GameRuleSetting.instance().mode == GameMode.Online;
                // 重新设置玩家数量
                view_gameOver.GetComponent<GameResult>().playerNum = players.Length;
                // 用时
                int time = result.gamecosttime;
                // gamecosttime is treated as seconds and split into parts. For example, 3725 gives
                // 1 hour, leaving 125, then 2 minutes, leaving 5 seconds.
                int hour = time / 3600;
                if (hour > 0)
                {
                    strTime += hour + "小时";
                    time %= 3600;
                }
                int minute = time / 60;
                if (minute > 0)
                {
                    strTime += minute + "分钟";
                    time %= 60;
                }
                int second = time;
                if (second > 0)
                {
                    strTime += second + "秒";
                }
                // The round count comes from the result, not from the local stepCount.
                stepCount = result.countor;

                // 设置本机状态
                Text exp = view_gameOver.transform.GetChild(0).GetChild(3).GetChild(0).GetComponent<Text>();
                Text diamond = view_gameOver.transform.GetChild(0).GetChild(3).GetChild(1).GetComponent<Text>();
                Text ranking = view_gameOver.transform.GetChild(0).GetChild(3).GetChild(2).GetComponent<Text>();
                // Defaults of +0 are set only when there is no local player object. Otherwise the
                // texts keep their earlier contents unless the loop below finds the local userid
                // in playerlist.
                if (me == null)
                {
                    exp.text = "+0";
                    diamond.text = "+0";
                    ranking.text = "+0";
                }
                foreach (var player in result.playerlist)
                {
                    if (player.userid == NetManager.Instance().userData.userid)
                    {
                        // Experience and gold are shown exactly as received, without an added plus
                        // sign.
                        exp.text = player.exp.ToString();
                        diamond.text = player.gold.ToString();
                        // Positive standings get an explicit plus sign; negative values already
                        // carry a minus, and zero shows as 0.
                        if (player.standings > 0)
                        {
                            ranking.text = "+" + player.standings.ToString();
                        }
                        else
                        {
                            ranking.text = player.standings.ToString();
                        }
                        break;
                    }
                }
                GameObject[] allPlayer = new GameObject[players.Length];
                players.CopyTo(allPlayer, 0);
                // Online and History pass the server's playerlist to ShowGameOver, whereas Single
                // and Guide call showGameResult with only the player objects.
                view_gameOver.GetComponent<GameResult>().ShowGameOver(result.playerlist, allPlayer);
            }
            else if (GameRuleSetting.instance().mode == GameMode.Guide)
            {
                // 重新设置玩家数量
                view_gameOver.GetComponent<GameResult>().playerNum = players.Length;
                // 设置本机状态
                Text exp = view_gameOver.transform.GetChild(0).GetChild(3).GetChild(0).GetComponent<Text>();
                // Guide mode leaves startSeat untouched and shows +0 rewards. strTime stays null
                // here, so only the round count appears in the time text.
                exp.text = "+0";
                Text diamond = view_gameOver.transform.GetChild(0).GetChild(3).GetChild(1).GetComponent<Text>();
                diamond.text = "+0";
                Text ranking = view_gameOver.transform.GetChild(0).GetChild(3).GetChild(2).GetComponent<Text>();
                ranking.text = "+0";
                GameObject[] allPlayer = new GameObject[players.Length];
                players.CopyTo(allPlayer, 0);
                view_gameOver.GetComponent<GameResult>().showGameResult(allPlayer);
            }
            // 最后一个数字代表轮次
            Text timeText = view_gameOver.transform.GetChild(0).GetChild(1).GetComponent<Text>();
            // The time text sits at child 1 of panel child 0.
            timeText.text = "本局游戏历时" + strTime + "   " + stepCount + "轮次";

            // The panel starts at z 200 and tweens back to the origin over AnimationTime.
            view_gameOver.transform.GetChild(0).localPosition = new Vector3(0, 0, 200);
            view_gameOver.transform.GetChild(0).DOLocalMove(new Vector3(0, 0, 0), AnimationTime);
        }

        /// <summary>
        /// 重置游戏
        /// </summary>
        void ResetGame()
        {
            // Resets counters, oneReach and the state to Idle, hides the result panel, then
            // destroys every card, noble and stone object the lists hold.
            state = GameState.Idle;
            index_turn = 0;
            stepCount = 0;
            oneReach = false;
            view_gameOver.SetActive(false);
            // 移除所有的卡牌
            if (level3Cards != null)
            {
                foreach (GameObject lev3 in level3Cards)
                {
                    // Unity's Destroy is deferred to the end of the frame, so these objects still
                    // exist while the rest of this method runs.
                    Destroy(lev3);
                }
            }
            if (level2Cards != null)
            {
                foreach (GameObject lev2 in level2Cards)
                {
                    Destroy(lev2);
                }
            }
            if (level1Cards != null)
            {
                foreach (GameObject lev1 in level1Cards)
                {
                    Destroy(lev1);
                }
            }
            if (showNobles != null)
            {
                foreach (GameObject noble in showNobles)
                {
                    Destroy(noble);
                }
            }
            if (showCards != null)
            {
                foreach (GameObject card in showCards)
                {
                    Destroy(card);
                }
            }
            // 移除所有的宝石
            if (whiteStones != null)
            {
                foreach (GameObject white in whiteStones)
                {
                    Destroy(white);
                }
            }
            if (blueStones != null)
            {
                foreach (GameObject blue in blueStones)
                {
                    Destroy(blue);
                }
            }
            if (greenStones != null)
            {
                foreach (GameObject green in greenStones)
                {
                    Destroy(green);
                }
            }
            if (redStones != null)
            {
                foreach (GameObject red in redStones)
                {
                    Destroy(red);
                }
            }
            if (brownStones != null)
            {
                foreach (GameObject brown in brownStones)
                {
                    Destroy(brown);
                }
            }
            if (goldStones != null)
            {
                foreach (GameObject gold in goldStones)
                {
                    Destroy(gold);
                }
            }
            // 清空排序的卡牌
            if (cards_order != null)
            {
                foreach (var obj in cards_order)
                {
                    Destroy(obj);
                }
                // cards_order is both destroyed and emptied, so HandleCardHighlight finds nothing
                // in it afterwards.
                cards_order.RemoveRange(0, cards_order.Count);
            }
            gameObject_whiteNum.SetActive(false);
            gameObject_blueNum.SetActive(false);
            gameObject_greenNum.SetActive(false);
            gameObject_redNum.SetActive(false);
            gameObject_brownNum.SetActive(false);
            gameObject_goldNum.SetActive(false);
            Text num = label_stonesNum.GetComponent<Text>();
            // The stone counter label goes back to 0 of 10.
            num.text = "0/10";
            // 设置所有玩家还原
            if (players != null)
            {
                foreach (GameObject player in players)
                {
                    // 隐藏所有玩家的遮罩
                    player.transform.GetChild(3).gameObject.SetActive(false);
                    // 恢复玩家信息
                    Player script = player.GetComponent<Player>();
                    UserActionBean actionBean = script.actionBean;
                    // Each player's stones_pull objects are destroyed and the list is emptied.
                    if (actionBean.stones_pull.Count > 0)
                    {
                        foreach (var obj in actionBean.stones_pull)
                        {
                            Destroy(obj);
                        }
                        actionBean.stones_pull.RemoveRange(0, actionBean.stones_pull.Count);
                    }
                    // The bean is replaced rather than edited. Only userid and seatnum carry over;
                    // stones and every card and noble list start new, and all other fields take
                    // PlayerBean's defaults.
                    PlayerBean tempPlayerBean = new PlayerBean();
                    tempPlayerBean.stones = new StonesBean();
                    tempPlayerBean.whiteCards = new List<CardBean>();
                    tempPlayerBean.blueCards = new List<CardBean>();
                    tempPlayerBean.greenCards = new List<CardBean>();
                    tempPlayerBean.redCards = new List<CardBean>();
                    tempPlayerBean.brownCards = new List<CardBean>();
                    tempPlayerBean.wanteds = new List<CardBean>();
                    tempPlayerBean.nobles = new List<NobleCardBean>();
                    tempPlayerBean.userid = script.bean.userid;
                    tempPlayerBean.seatnum = script.bean.seatnum;
                    script.bean = tempPlayerBean;
                    RefreshPlayerView(player);
                }
            }
            showBackStoneArrow();
        }

        /// <summary>
        /// 为你再来一局
        /// </summary>
        public void ContinueGame()
        {
            // Only Single mode plays again, by resetting and calling StartSingleGame; Online,
            // History and Guide all leave through Btn_SureExit_Click.
            audioPlayer.playSound(audioPlayer.sounds[5]);
            if (GameRuleSetting.instance().mode == GameMode.Single)
            {
                ResetGame();
                StartSingleGame();
            }
            else if (GameRuleSetting.instance().mode == GameMode.Online)
            {
                Btn_SureExit_Click();
            }
            else if (GameRuleSetting.instance().mode == GameMode.History)
            {
                Btn_SureExit_Click();
            }
            else if (GameRuleSetting.instance().mode == GameMode.Guide)
            {
                Btn_SureExit_Click();
            }
        }

        /// <summary>
        /// 分享战绩
        /// </summary>
        public void shareRecord()
        {
            // Guide mode refuses sharing with a toast. Other modes find the object named
            // GlobalListener by name, so it must exist in the loaded scenes.
            audioPlayer.playSound(audioPlayer.sounds[4]);
            if (GameRuleSetting.instance().mode == GameMode.Guide)
            {
                ShowToast("此模式不支持分享");
                return;
            }
            GlobalListener global = GameObject.Find("GlobalListener").GetComponent<GlobalListener>();
            global.ShareSDK_ShareScore();
        }

        /// <summary>
        /// 退出游戏
        /// </summary>
        public void exitGame()
        {
            // Only shows the confirm dialog; Btn_SureExit_Click or Btn_CancelExit_Click then acts
            // on it.
            view_SureExit.SetActive(true);

        }

        /// <summary>
        /// 取消退出游戏
        /// </summary>
        public void Btn_CancelExit_Click()
        {
            view_SureExit.SetActive(false);
        }

        /// <summary>
        /// 确认退出游戏
        /// </summary>
        public void Btn_SureExit_Click()
        {
            // Resets timeNow and restores the device sleep timeout. Online leaves via
            // CommonFunc.FinishGame, first asking to leave the room when there is no local player
            // object. History returns from the replay, and all other modes load the Hall scene.
            // The screen goes back to portrait in every case.
            timeNow = 0;
            audioPlayer.playSound(audioPlayer.sounds[4]);
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            if (GameRuleSetting.instance().mode == GameMode.Online)
            {
                if (me == null)
                {
                    NetManager.Instance().RequestLeaveRoom();
                }
                CommonFunc.FinishGame();
            }
            else if (GameRuleSetting.instance().mode == GameMode.History)
            {
                CommonFunc.ReturnSceneFromReplay();
            }
            else
            {
                SceneManager.LoadScene("Hall");
            }
            SysInfo.SetScreenOrientation(ScreenOrientation.Portrait);
        }

        /// <summary>
        /// Opens the choose box.
        /// </summary>
        /// <returns>The choose box.</returns>
        /// <param name="thePlayer">The player.</param>
        Tweener OpenChooseBox(GameObject thePlayer)
        {
            // Slides player child 1 to x 180. boxOpened guards repeat calls: if the box is already
            // open this returns null instead of a tween, so callers must check before using the
            // result.
            Player script = thePlayer.GetComponent<Player>();
            UserActionBean actionBean = script.actionBean;
            Transform target = thePlayer.transform.GetChild(1);
            Vector3 targPos = target.localPosition;
            if (!actionBean.boxOpened)
            {
                actionBean.boxOpened = true;
                targPos.x = 180;
                return target.DOLocalMove(targPos, AnimationTime_openChooseBox);
            }
            return null;
        }

        /// <summary>
        /// Closes the choose box.
        /// </summary>
        /// <returns>The choose box.</returns>
        /// <param name="thePlayer">The player.</param>
        Tweener CloseChooseBox(GameObject thePlayer)
        {
            // Mirrors OpenChooseBox: child 1 slides back to x 0 only when boxOpened is set,
            // clearing the flag first, and null is returned otherwise.
            Player script = thePlayer.GetComponent<Player>();
            UserActionBean actionBean = script.actionBean;
            Transform target = thePlayer.transform.GetChild(1);
            Vector3 targPos = target.localPosition;
            if (actionBean.boxOpened)
            {
                actionBean.boxOpened = false;
                targPos.x = 0;
                return target.DOLocalMove(targPos, AnimationTime_openChooseBox);
            }
            return null;
        }

        /// <summary>
        /// Shows child 5 on each displayed and ordered card that judgeCard says the local player
        /// can buy, and hides it on the rest. The sprite is bg_enableCard on the player's own turn
        /// and bg_enableCard2 otherwise. Does nothing when there is no local player object.
        /// </summary>
        void HandleCardHighlight(bool selfTurn)
        {
            if (me == null)
            {
                return;
            }
            // The sprite name is chosen once, but its prefab is loaded from Resources again for
            // each card that gets highlighted.
            string icon = selfTurn ? "bg_enableCard" : "bg_enableCard2";
            foreach (GameObject card in showCards)
            {
                if (card != null)
                {
                    Card cardScript = card.GetComponent<Card>();
                    GameObject bg_canBuy = card.transform.GetChild(5).gameObject;
                    if (bg_canBuy != null)
                    {
                        if (judgeCard(me, cardScript.bean))
                        {
                            bg_canBuy.SetActive(true);
                            bg_canBuy.GetComponent<Image>().sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/" + icon).GetComponent<SpriteRenderer>().sprite;
                        }
                        else
                        {
                            bg_canBuy.SetActive(false);
                        }
                    }
                }
            }
            // cards_order gets exactly the same treatment as showCards, so both card sets follow
            // the same buy rule.
            foreach (GameObject card in cards_order)
            {
                if (card != null)
                {
                    Card cardScript = card.GetComponent<Card>();
                    GameObject bg_canBuy2 = card.transform.GetChild(5).gameObject;
                    if (bg_canBuy2 != null)
                    {
                        if (judgeCard(me, cardScript.bean))
                        {
                            bg_canBuy2.SetActive(true);
                            bg_canBuy2.GetComponent<Image>().sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/" + icon).GetComponent<SpriteRenderer>().sprite;
                        }
                        else
                        {
                            bg_canBuy2.SetActive(false);
                        }
                    }
                }
            }
        }

    }
}
