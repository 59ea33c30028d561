/*
 * Carries out one player's move on the table: taking gems, or taking or reserving a card, then
 * settling the move and passing the turn on. playerChooseStone and playerChooseCard pull the
 * picked objects off the board into the player's choose box and record them in the player's
 * actionBean. playerChoosed later reads that actionBean to update the player's bean (gems, cards,
 * score, reserved cards) and to animate or remove the picked objects. AfterPlayerChoosed then
 * branches by game mode: it posts online moves through PostSelfChoose, forces discards above 10
 * gems in local modes, calls ClearChoose to empty the actionBean, and in Hotseat calls nextTurn.
 * judgeCard and PlayerPayBackStones apply one payment rule: each color's cost is lowered by the
 * player's cards of that color, and any shortfall is covered with gold.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using LitJson;

namespace Stones
{
    public partial class StonesGame : AlvaraGameControl 
    {
        /// <summary>
        /// Moves the top gem of pile theIndex into thePlayer's choose box and returns the move
        /// tween. The cases map 15 to white, 16 to blue, 17 to green, 18 to red, 19 to brown and 20
        /// to gold. The pile for theIndex must be non-empty, because its last element is read by
        /// position. Non-gold gems are appended to actionBean.stones_click, while a gold gem is
        /// stored in stone_gold.
        /// </summary>
        private Tweener playerChooseStone(GameObject thePlayer, int theIndex)
        {
            UserActionBean userActionBean = thePlayer.GetComponent<Player>().actionBean;
            GameObject stone_click = null;
            switch (theIndex)
            {
                // Each case takes the last gem of its pile, removes that object from the pile, and
                // refreshes the pile's count display before the gem moves.
                case 15:
                    //取白色宝石
                    stone_click = whiteStones[whiteStones.Count - 1];
                    whiteStones.Remove(stone_click);
                    showStonesNum(15);
                    break;
                case 16:
                    //取蓝色宝石
                    stone_click = blueStones[blueStones.Count - 1];
                    blueStones.Remove(stone_click);
                    showStonesNum(16);
                    break;
                case 17:
                    //取绿色宝石
                    stone_click = greenStones[greenStones.Count - 1];
                    greenStones.Remove(stone_click);
                    showStonesNum(17);
                    break;
                case 18:
                    //取红色宝石
                    stone_click = redStones[redStones.Count - 1];
                    redStones.Remove(stone_click);
                    showStonesNum(18);
                    break;
                case 19:
                    //取棕色宝石
                    stone_click = brownStones[brownStones.Count - 1];
                    brownStones.Remove(stone_click);
                    showStonesNum(19);
                    break;
                case 20:
                    //取金色宝石
                    stone_click = goldStones[goldStones.Count - 1];
                    goldStones.Remove(stone_click);
                    showStonesNum(20);
                    break;
                default:
                    break;
            }

            // choosed marks the gem as picked, and the completion callback checks it again, so the
            // highlight only appears if the gem is still marked when the move ends.
            var stoneScript = stone_click.GetComponent<Stone>();
            stoneScript.choosed = true;
            if (theIndex == 20)
            {
                userActionBean.stone_gold = stone_click;
            }
            else
            {
                userActionBean.stones_click.Add(stone_click);
                // index_choose is the 1-based pick order, equal to the list length right after the
                // add, so the first gem picked gets 1.
                stoneScript.index_choose = userActionBean.stones_click.Count;
            }
            
            // pos picks the slot under the player's choose box (child 1 of the player). Slot 0
            // holds a chosen card, the n-th colored gem goes to slot n, and gold is forced to slot
            // 3. Example: a second colored gem makes stones_click.Count 2, so it flies to child 2.
            int pos = userActionBean.stones_click.Count;
            if (theIndex == 20)
            pos = 3;

            // Only the local player's own gem counter is refreshed here.
            if (me == thePlayer)
            {
                ShowSelfStonesNum(true);
            }
            
            var playerTransform = thePlayer.transform.GetChild(1);
            var chooseBox = playerTransform.GetChild(pos);
            
            // Reparenting with worldPositionStays keeps the gem where it is on screen, so the
            // tween starts from the pile. SetAsLastSibling makes it draw above the other children
            // of the choose box.
            stone_click.transform.SetParent(playerTransform, true);
            stone_click.transform.localPosition = playerTransform.InverseTransformPoint(stone_click.transform.position);
            stone_click.transform.SetAsLastSibling();

            // The tween runs for AnimationTime toward the slot's world position; callers chain on
            // or wait for the returned tween.
            Tweener tweener = stone_click.transform.DOMove(chooseBox.position, AnimationTime);
            tweener.onComplete += () =>
            {
                var audioSource = stone_click.GetComponent<AlvaraAudioPlayer>();
                audioSource.playSound(audioSource.sounds[0]);

                // The highlight (child 0 of the gem) and its shake are shown only for the local
                // player's non-gold gems.
                if (me == thePlayer && theIndex != 20)
                {
                    if (stoneScript.choosed)
                    {
                        stoneScript.transform.GetChild(0).gameObject.SetActive(true);
                        stoneScript.transform.GetChild(0).DOShakeScale(AnimationTime, new Vector3(AnimationTime, AnimationTime, AnimationTime), 10, 90,true);
                    }
                }
            };
            return tweener;
        }
        
        /// <summary>
        /// Returns whether thePlayer can pay cardBean's cost, without changing the player. For each
        /// color it compares that color's gems plus cards with the cost, and covers a shortfall
        /// from goldBonus. goldBonus starts at the player's gold and shrinks as colors use it, so
        /// gold spent on one color is gone for the next. Example: with gold 2, a white cost of 4
        /// against 1 white card and 1 white gem leaves a gap of 2, which drops goldBonus to 0, so a
        /// later blue gap of 1 returns false.
        /// </summary>
        private bool judgeCard(GameObject thePlayer,CardBean cardBean)
        {
            Player playerScript = thePlayer.GetComponent<Player>();
            int goldBonus = playerScript.bean.stones.gold;
            int whiteCard = playerScript.bean.whiteCards.Count;
            int blueCard = playerScript.bean.blueCards.Count;
            int greenCard = playerScript.bean.greenCards.Count;
            int redCard = playerScript.bean.redCards.Count;
            int brownCard = playerScript.bean.brownCards.Count;

            // A fully covered color leaves goldBonus unchanged. The gold branch needs at least one
            // gold left and enough gold to close the gap; if either is missing, the card is
            // rejected at once.
            if (playerScript.bean.stones.white + whiteCard >= cardBean.white)
            {
                //白色宝石够
                goldBonus -= 0;
            }
            else if(goldBonus > 0 && (playerScript.bean.stones.white + whiteCard + goldBonus) >= cardBean.white)
            {
                //白色宝石不够 使用黄金卡
                goldBonus -= (cardBean.white - playerScript.bean.stones.white - whiteCard);
            }else
            {
                return false;
            }
            //蓝色
            if (playerScript.bean.stones.blue + blueCard >= cardBean.blue)
            {
                goldBonus -= 0;
            }
            else if(goldBonus > 0 && (playerScript.bean.stones.blue + blueCard + goldBonus) >= cardBean.blue)
            {
                goldBonus -= (cardBean.blue - playerScript.bean.stones.blue - blueCard);
            }else
            {
                return false;
            }
            //绿色
            if (playerScript.bean.stones.green + greenCard >= cardBean.green)
            {
                goldBonus -= 0;
            }
            else if(goldBonus > 0 && (playerScript.bean.stones.green + greenCard + goldBonus) >= cardBean.green)
            {
                goldBonus -= (cardBean.green - playerScript.bean.stones.green - greenCard);
            }else
            {
                return false;
            }
            //红色
            if (playerScript.bean.stones.red + redCard >= cardBean.red)
            {
                goldBonus -= 0;
            }
            else if(goldBonus > 0 && (playerScript.bean.stones.red + redCard + goldBonus) >= cardBean.red)
            {
                goldBonus -= (cardBean.red - playerScript.bean.stones.red - redCard);
            }else
            {
                return false;
            }
            //褐色
            if (playerScript.bean.stones.brown + brownCard >= cardBean.brown)
            {
                goldBonus -= 0;
            }
            else if(goldBonus > 0 && (playerScript.bean.stones.brown + brownCard + goldBonus) >= cardBean.brown)
            {
                goldBonus -= (cardBean.brown - playerScript.bean.stones.brown - brownCard);
            }else
            {
                return false;
            }

            // Reached only when all five colors passed, with any gold use already counted.
            return true;
        }
        
        /// <summary>
        /// Takes board card theIndex out of showCards into slot 0 of thePlayer's choose box and
        /// returns the move tween. The showCards entry is set to null, so the board keeps a gap
        /// until ClearChoose refills it through addCard. index_click and position_click remember
        /// where the card came from.
        /// </summary>
        private Tweener playerChooseCard(GameObject thePlayer,int theIndex)
        {
            UserActionBean userActionBean = thePlayer.GetComponent<Player>().actionBean;

            userActionBean.index_click = theIndex;
            userActionBean.card_click = showCards[theIndex];
            showCards[theIndex] = null;
            userActionBean.position_click = userActionBean.card_click.transform.position;
            // The card gets a fixed scale before it enters the choose box.
            userActionBean.card_click.transform.localScale = new Vector3(0.8857143f, 0.8888889f, 1.0f);
            var cardAudioSource = userActionBean.card_click.GetComponent<AlvaraAudioPlayer>();
            cardAudioSource.playSound(cardAudioSource.sounds[0]);
            var playerTransform = thePlayer.transform.GetChild(1);
            var chooseBox = playerTransform.GetChild(0);
            // Uses the same reparent-then-move pattern as gems: the card keeps its screen
            // position, draws on top, and slides to slot 0.
            userActionBean.card_click.transform.SetParent(playerTransform, true);
            userActionBean.card_click.transform.localPosition = playerTransform.InverseTransformPoint(userActionBean.card_click.transform.position);
            userActionBean.card_click.transform.SetAsLastSibling();
            return userActionBean.card_click.transform.DOMove(chooseBox.position, AnimationTime);
        }
        
        /// <summary>
        /// Applies the move recorded in thePlayer's actionBean to the player's bean, then closes
        /// the choose box, disposes of or relocates the picked objects, and calls
        /// AfterPlayerChoosed. Exactly one branch applies: a reservation when isWanted is set, a
        /// purchase when card_click is set without isWanted, and taking gems when neither is set.
        /// </summary>
        private void playerChoosed(GameObject thePlayer)
        {
            UserActionBean playerAction = thePlayer.GetComponent<Player>().actionBean;
            Sequence s = DOTween.Sequence();
            // For other players and in History replays, a pause lets the choice be seen: 0.3 s
            // when gems were taken, 1.0 s otherwise. For the local player in other modes the
            // sequence has no interval, so its completion callback runs without a visible wait.
            if (thePlayer != me || GameRuleSetting.instance().mode == GameMode.History)
            {
                if (playerAction.stones_click.Count > 0)
                {
                    s.AppendInterval(0.3f);
                }
                else
                {
                    s.AppendInterval(1.0f);
                }
            }
            
            s.onComplete += () =>
            {
                Player playerScript = thePlayer.GetComponent<Player>();
                
                // For a reservation, the card becomes IsOrder and loses its long-tap handler, and
                // the card's bean joins the player's wanteds.
                if (playerAction.isWanted)
                {
                    //预购卡
                    var cardScript = playerAction.card_click.GetComponent<Card>();
                    cardScript.longTapCallBack = null;
                    cardScript.state = CardState.IsOrder;
                    // index is set before the bean is added to wanteds. With no cards reserved it
                    // becomes 26, and with one already reserved it becomes 27. The purchase branch
                    // treats an index above 12 as a reserved card.
                    cardScript.index = 26+playerScript.bean.wanteds.Count;
                    playerScript.bean.wanteds.Add(cardScript.bean);
                    // In this branch, only a gold gem taken with the reservation adds to the
                    // player's gems; stones_click is not counted.
                    if (playerAction.stone_gold != null)
                    {
                        playerScript.bean.stones.gold++;
                    }
                }
                else if (playerAction.card_click != null)
                {
                    //购买卡牌
                    PlayerPayBackStones(thePlayer, playerAction.card_click);
                    
                    // Payment runs before the card joins its color list, so the new card's own
                    // color does not discount its own price.
                    var cardScript = playerAction.card_click.GetComponent<Card>();
                    // fcolor 1 to 5 selects the white, blue, green, red or brown card list. Any
                    // other value adds the card to no list, though its score is still added below.
                    switch (cardScript.bean.fcolor)
                    {
                        case 1:
                            playerScript.bean.whiteCards.Add(cardScript.bean);
                            break;
                        case 2:
                            playerScript.bean.blueCards.Add(cardScript.bean);
                            break;
                        case 3:
                            playerScript.bean.greenCards.Add(cardScript.bean);
                            break;
                        case 4:
                            playerScript.bean.redCards.Add(cardScript.bean);
                            break;
                        case 5:
                            playerScript.bean.brownCards.Add(cardScript.bean);
                            break;
                    }

                    // Score is added only on purchase; the reservation branch adds none.
                    playerScript.bean.score += cardScript.bean.score;
                    //移除预购卡
                    if (cardScript.index > 12)
                    {
                        // A purchased card with index above 12 came from the reserve. It is
                        // dropped from wanteds and, for the local player, from cards_order; the
                        // renumbering of the remaining slots happens in the close-box callback.
                        playerScript.bean.wanteds.Remove(cardScript.bean);
                        if (me == thePlayer)
                        {
                            cards_order.Remove(playerAction.card_click);
                        }
                    }
                }
                else
                {
                    //拿宝石
                    foreach (GameObject g in playerAction.stones_click)
                    {
                        // Each picked gem adds one to its color by pile index. A gold gem picked
                        // through playerChooseStone is stored in stone_gold, not in this list.
                        var stoneScript = g.GetComponent<Stone>();
                        switch (stoneScript.index)
                        {
                            case 15:
                                playerScript.bean.stones.white++;
                                break;
                            case 16:
                                playerScript.bean.stones.blue++;
                                break;
                            case 17:
                                playerScript.bean.stones.green++;
                                break;
                            case 18:
                                playerScript.bean.stones.red++;
                                break;
                            case 19:
                                playerScript.bean.stones.brown++;
                                break;
                        }
                    }
                }

                // CloseChooseBox's tween drives the cleanup. Assigning onComplete with = replaces
                // any completion handler already set on that tween.
                Tweener tweener = CloseChooseBox(thePlayer);
                
                tweener.onComplete = () =>
                {
                    if (playerAction.card_click != null)
                    {
                        if (playerAction.isWanted)
                        {
                            if (thePlayer == me)
                            {
                                // For the local player, a reserved board card (index_click below
                                // 12) is reused as is. It is rescaled, moved under playersLayer,
                                // and sent to cardGroup child 26 + wanteds.Count - 1, which is the
                                // slot matching the index set earlier, because wanteds already
                                // contains the card.
                                if (playerAction.index_click < 12)
                                {
                                    //牌库的牌
                                    playerAction.card_click.transform.localScale = new Vector3(39 / 70.0f, 50 / 90.0f, 1.0f);
                                    playerAction.card_click.transform.SetParent(playersLayer.transform, true);
                                    playerAction.card_click.transform.localPosition =
                                        playersLayer.transform.InverseTransformPoint(playerAction.card_click.transform.position);
                                    var cardGroupPosition = cardGroup.transform.GetChild(26 + playerScript.bean.wanteds.Count - 1);
                                    playerAction.card_click.transform.DOMove(cardGroupPosition.position, AnimationTime);
                                }
                                else
                                {
                                    //创建副本替换
                                    GameObject nc = GameObject.Instantiate(Resources.Load("Prefabs/Stones/card") as GameObject);
                                    // In the other case, the clicked object is replaced by a new
                                    // card prefab that carries the same bean, index, state and
                                    // click handler. The original is destroyed and card_click is
                                    // pointed at the copy, so all later code, ClearChoose
                                    // included, sees only the copy.
                                    Card playerCard = nc.GetComponent<Card>();
                                    Card gameCard = playerAction.card_click.GetComponent<Card>();
                                    playerCard.bean = gameCard.bean;
                                    playerCard.index = gameCard.index;
                                    playerCard.state = gameCard.state;
                                    playerCard.clickCallBack = gameCard.clickCallBack;

                                    nc.transform.SetParent(playersLayer.transform, false);
                                    nc.transform.localPosition = playersLayer.transform.InverseTransformPoint(playerAction.card_click.transform.position);
                                    GameObject.Destroy(playerAction.card_click);
                                    playerAction.card_click = nc;

                                    CardBean cardBean = playerCard.bean;
                                    var image = nc.GetComponent<Image>();
                                    // The background sprite is loaded by color name plus card
                                    // level; fcolor 2 at level 3, for example, loads bg_blue3.
                                    switch (cardBean.fcolor)
                                    {
                                        case 1:
                                            image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_white" + cardBean.level).GetComponent<SpriteRenderer>().sprite;
                                            break;
                                        case 2:
                                            image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_blue" + cardBean.level).GetComponent<SpriteRenderer>().sprite;
                                            break;
                                        case 3:
                                            image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_green" + cardBean.level).GetComponent<SpriteRenderer>().sprite;
                                            break;
                                        case 4:
                                            image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_red" + cardBean.level).GetComponent<SpriteRenderer>().sprite;
                                            break;
                                        case 5:
                                            image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_brown" + cardBean.level).GetComponent<SpriteRenderer>().sprite;
                                            break;
                                    }

                                    //score
                                    if (cardBean.score > 0)
                                    {
                                        // The score badge sits in child 0 and is shown only for
                                        // cards worth points; its sprite name embeds the score.
                                        var scoreLocation = nc.transform.GetChild(0);
                                        scoreLocation.gameObject.SetActive(true);
                                        Image numImage = scoreLocation.GetComponent<Image>();
                                        numImage.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/num" +cardBean.score+ "_stone").GetComponent<SpriteRenderer>().sprite;
                                    }
        
                                    Transform stoneGroup = null;
                                    Transform numGroup = null;
                                    Transform textLocation = null;
                                    //need
                                    int[] needs = {cardBean.white,cardBean.blue,cardBean.green,cardBean.red,cardBean.brown};
                                    // Cost rows are packed: index starts at child 1 and advances
                                    // only for colors with a non-zero cost. Example: costs of
                                    // white 0, blue 3, green 0, red 2 and brown 0 fill child 1
                                    // with a blue 3 and child 2 with a red 2, and later rows stay
                                    // as the prefab has them.
                                    int index = 1;
                                    for (int i = 0; i < needs.Length; i++)
                                    {
                                        int need = needs[i];
                                        if (need > 0)
                                        {
                                            stoneGroup = nc.transform.GetChild(index);
                                            stoneGroup.gameObject.SetActive(true);
                                            numGroup = stoneGroup.GetChild(0);
                                            textLocation = stoneGroup.GetChild(1);
                                            
                                            Text numText = textLocation.GetComponent<Text>();
                                            numText.text = "" + need;
                                            Image numImage = numGroup.GetComponent<Image>();
                                            // Each color gets its own number-background sprite and
                                            // text color, in the same white-to-brown order as
                                            // needs.
                                            switch (i)
                                            {
                                                case 0:
                                                    numImage.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_whiteStoneNum").GetComponent<SpriteRenderer>().sprite;
                                                    numText.color = CommonFunc.HexToColor("717171FF");
                                                    break;
                                                case 1:
                                                    numImage.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_blueStoneNum").GetComponent<SpriteRenderer>().sprite;
                                                    numText.color = CommonFunc.HexToColor("AEFCFFFF");
                                                    break;
                                                case 2:
                                                    numImage.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_greenStoneNum").GetComponent<SpriteRenderer>().sprite;
                                                    numText.color = CommonFunc.HexToColor("E3FFBCFF");
                                                    break;
                                                case 3:
                                                    numImage.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_redStoneNum").GetComponent<SpriteRenderer>().sprite;
                                                    numText.color = CommonFunc.HexToColor("FFD7B6FF");
                                                    break;
                                                case 4:
                                                    numImage.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_brownStoneNum").GetComponent<SpriteRenderer>().sprite;
                                                    numText.color = CommonFunc.HexToColor("FFB866FF");
                                                    break;
                                            }
                                            ++index;
                                        }
                                    }

                                    // The copy then gets the same scale and target slot as a
                                    // reused board card.
                                    playerAction.card_click.transform.localScale = new Vector3(39 / 70.0f, 50 / 90.0f, 1.0f);
                                    var cardGroupPosition = cardGroup.transform.GetChild(26 + playerScript.bean.wanteds.Count - 1);
                                    playerAction.card_click.transform.DOMove(cardGroupPosition.position, AnimationTime);
                                }
                                // Cards join cards_order in the same order as wanteds, so list
                                // position j matches cardGroup slot 26 + j.
                                cards_order.Add(playerAction.card_click);
                            }
                            else
                            {
                                // Other players' reserved cards are only hidden.
                                playerAction.card_click.SetActive(false);
                            }
                            if (playerAction.stone_gold != null)
                            {
                                playerAction.stone_gold.SetActive(false);
                            }
                            // A reservation ends here for both local and other players. The gold
                            // gem is hidden now and destroyed later by ClearChoose.
                            AfterPlayerChoosed(thePlayer);
                        }
                        else
                        {
                            //购买卡牌
                            
                            playerAction.card_click.SetActive(false);
                            // After the local player buys a reserved card (index_click above 12),
                            // the remaining reserved cards are renumbered to 26 + j and slide into
                            // place. Example: with cards reserved at 26, 27 and 28, buying 27
                            // leaves two entries, and the second one gets index 27 and moves to
                            // that slot. Null entries are skipped but still hold their position j.
                            if (playerAction.index_click > 12 && me == thePlayer)
                            {
                                //调整牌组位置
                                for (int j = 0; j < cards_order.Count; j++)
                                {
                                    GameObject card = cards_order[j];
                                    if(card == null)
                                        continue;
                                    var scriptA = card.GetComponent<Card>();
                                    if (scriptA.index != (26 + j))
                                    {
                                        scriptA.index = 26 + j;
                                        Transform transformA = cardGroup.transform.GetChild(26+j);
                                        card.transform.DOMove(transformA.position, AnimationTime);
                                    }
                                }
                            }
                            AfterPlayerChoosed(thePlayer);
                        }
                        
                    }
                    else
                    {
                        // Picked gems are only hidden here; ClearChoose destroys them.
                        foreach (GameObject g in playerAction.stones_click)
                        {
                            g.SetActive(false);
                        }

                        AfterPlayerChoosed(thePlayer);
                    }

                    
                };
                
            };
        }
        
        /// <summary>
        /// Finishes a move: it refreshes the player's view, then works by mode, posting the move,
        /// running judgeGameResult and ClearChoose in that order, handling more than 10 gems, and
        /// advancing the turn. When judgeGameResult or ClearChoose returns a sequence, the next
        /// step waits for it to complete; a null return means the next step runs at once.
        /// </summary>
        private void AfterPlayerChoosed(GameObject thePlayer)
        {
            if (me == thePlayer)
            {
                HandleCardHighlight(false);
            }
            RefreshPlayerView(thePlayer);
            var playerScript = thePlayer.GetComponent<Player>();
            // In Online mode, only a local move made while state is PlayerTurn is posted. In
            // Online and History modes this method does not call nextTurn.
            if (GameRuleSetting.instance().mode == GameMode.Online)
            {
                if (me == thePlayer)
                {
                    if (state == GameState.PlayerTurn)
                    {
                        PostSelfChoose(thePlayer);
                    }
                }
                Sequence ss = judgeGameResult(thePlayer);
                if (ss != null)
                {
                    ss.onComplete += () => {
                        ClearChoose(thePlayer);
                    };
                }
                else
                {
                    ClearChoose(thePlayer);
                }
            }
            else if (GameRuleSetting.instance().mode == GameMode.History)
            {
                Sequence s2 = judgeGameResult(thePlayer);
                if (s2 != null)
                {
                    s2.onComplete += () =>
                    {
                        ClearChoose(thePlayer);
                    };
                }
                else
                {
                    ClearChoose(thePlayer);
                }
            }
            else
            {
                // In the remaining modes, holding more than 10 gems forces a discard before the
                // turn moves on.
                if (playerScript.bean.stones.allStoneNum() > 10)
                {
                    //NOTE: 玩家需要丢弃宝石，local播放提示动画
                    if (me == thePlayer)
                    {
                        // The local player discards by hand: the choice is cleared and a toast
                        // asks for the extra gems back, and in Hotseat the state becomes
                        // PullStones with the return arrow shown. nextTurn is not called on this
                        // path.
                        ClearChoose(thePlayer);
                        ShowToast("请退还多余的宝石");
                        if (GameRuleSetting.instance().mode == GameMode.Hotseat)
                        {
                            state = GameState.PullStones;
                            showBackStoneArrow();
                        }
                    }
                    //NOTE: 其他玩家需要丢弃宝石，用动画代替提示
                    else
                    {
                        // Other players discard automatically, but only after judgeGameResult and
                        // ClearChoose have finished. nextTurn runs only in Hotseat, and not once
                        // state is End or ChooseNoble.
                        Sequence s1 = judgeGameResult(thePlayer);
                        if (s1 != null)
                        {
                            s1.onComplete += () =>
                            {
                                Sequence ClearAction = ClearChoose(thePlayer);
                                if (ClearAction != null)
                                {
                                    ClearAction.onComplete += () =>
                                    {
                                        PlayerAutoPullStones(thePlayer);
                                        if (state != GameState.End && state != GameState.ChooseNoble &&
                                            GameRuleSetting.instance().mode == GameMode.Hotseat)
                                        {
                                            nextTurn();
                                        }
                                    };
                                }
                                else
                                {
                                    PlayerAutoPullStones(thePlayer);
                                    if (state != GameState.End && state != GameState.ChooseNoble &&
                                        GameRuleSetting.instance().mode == GameMode.Hotseat)
                                    {
                                        nextTurn();
                                    }
                                }
                            };
                        }
                        else
                        {
                            Sequence s = ClearChoose(thePlayer);
                            if (s != null)
                            {
                                s.onComplete += () =>
                                {
                                    PlayerAutoPullStones(thePlayer);
                                    if (state != GameState.End && state != GameState.ChooseNoble &&
                                        GameRuleSetting.instance().mode == GameMode.Hotseat)
                                    {
                                        nextTurn();
                                    }
                                };
                            }
                            else
                            {
                                PlayerAutoPullStones(thePlayer);
                                if (state != GameState.End && state != GameState.ChooseNoble &&
                                    GameRuleSetting.instance().mode == GameMode.Hotseat)
                                {
                                    nextTurn();
                                }
                            }
                        }
                    }
                }
                else
                {
                    // At 10 gems or fewer, the same chain runs without the discard.
                    Sequence s1 = judgeGameResult(thePlayer);
                    if (s1 != null)
                    {
                        s1.onComplete += () =>
                        {
                            Sequence ClearAction = ClearChoose(thePlayer);
                            if (ClearAction != null)
                            {
                                ClearAction.onComplete += () =>
                                {
                                    if (state != GameState.End && state != GameState.ChooseNoble &&
                                        GameRuleSetting.instance().mode == GameMode.Hotseat)
                                    {
                                        nextTurn();
                                    }
                                };
                            }
                            else if (state != GameState.End && state != GameState.ChooseNoble &&
                                     GameRuleSetting.instance().mode == GameMode.Hotseat)
                            {
                                nextTurn();
                            }
                        };
                    }
                    else
                    {
                        Sequence s = ClearChoose(thePlayer);
                        if (s != null)
                        {
                            s.onComplete += () =>
                            {
                                if (state != GameState.End && state != GameState.ChooseNoble &&
                                    GameRuleSetting.instance().mode == GameMode.Hotseat)
                                {
                                    nextTurn();
                                }
                            };
                        }
                        else if (state != GameState.End && state != GameState.ChooseNoble &&
                                 GameRuleSetting.instance().mode == GameMode.Hotseat)
                        {
                            nextTurn();
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Discards colored gems one at a time, cycling through white, blue, green, red and brown,
        /// until allStoneNum is 10 or less. It targets the face-up card with the smallest
        /// stonesNeed and keeps at least that card's cost in each color. After a full cycle with no
        /// discard, it stops protecting that cost. Gold (20) is never among the colors this loop
        /// pays.
        /// </summary>
        private void PlayerAutoPullStones(GameObject thePlayer)
        {
            Player playerScript = thePlayer.GetComponent<Player>();
            
            //找到所需宝石最少的一张牌
            GameObject targetCard = showCards[0];
            for (int i = 0; i < showCards.Length; i++)
            {
                var showCard = showCards[i];
                if (showCard != null)
                {
                    if (targetCard == null)
                        targetCard = showCard;
                    Card targetScript = targetCard.GetComponent<Card>();
                    Card nowScript = showCard.GetComponent<Card>();

                    if (targetScript.bean.stonesNeed() > nowScript.bean.stonesNeed())
                    {
                        targetCard = showCard;
                    }
                }
            }
            // cardScript is null only when every showCards entry is null, and keepNeed then starts
            // as false.
            Card cardScript = targetCard != null ? targetCard.GetComponent<Card>() : null;
            //玩家自动丢宝石
            int stone = 15;
            //一轮没丢掉宝石（或没有展示的卡牌）时，不再留下这张牌所需的宝石
            bool keepNeed = cardScript != null;
            int stonesNum = playerScript.bean.stones.allStoneNum();
            // Worked example: 12 gems (4 white, 4 blue, 4 green) against a target cost of white 3,
            // blue 4 and green 4. Cycle one discards a white, leaving 11. Cycle two finds no color
            // above its cost, so keepNeed turns false. Cycle three discards a white, reaching 10
            // and ending the loop.
            while (playerScript.bean.stones.allStoneNum() > 10)
            {
                switch (stone)
                {
                    case 15:
                        if ((!keepNeed || playerScript.bean.stones.white > cardScript.bean.white) && playerScript.bean.stones.white > 0)
                        {
                            PayStone(thePlayer, 15);
                        }
                        break;
                    case 16:
                        if ((!keepNeed || playerScript.bean.stones.blue > cardScript.bean.blue) && playerScript.bean.stones.blue > 0)
                        {
                            PayStone(thePlayer, 16);
                        }
                        break;
                    case 17:
                        if ((!keepNeed || playerScript.bean.stones.green > cardScript.bean.green) && playerScript.bean.stones.green > 0)
                        {
                            PayStone(thePlayer, 17);
                        }
                        break;
                    case 18:
                        if ((!keepNeed || playerScript.bean.stones.red > cardScript.bean.red) && playerScript.bean.stones.red > 0)
                        {
                            PayStone(thePlayer, 18);
                        }
                        break;
                    case 19:
                        if ((!keepNeed || playerScript.bean.stones.brown > cardScript.bean.brown) && playerScript.bean.stones.brown > 0)
                        {
                            PayStone(thePlayer, 19);
                        }
                        break;
                    default:
                        break;
                }

                ++stone;
                // A cycle ends after brown. keepNeed stays on only if that cycle lowered the
                // total, and stonesNum becomes the baseline for the next cycle.
                if (stone == 20)
                {
                    stone = 15;
                    keepNeed = keepNeed && playerScript.bean.stones.allStoneNum() < stonesNum;
                    stonesNum = playerScript.bean.stones.allStoneNum();
                }
            }
        }

        
        /// <summary>
        /// Empties thePlayer's actionBean after a move and returns the sequence from addCard, or
        /// null when no board slot was refilled. A board card (index_click below 12) makes addCard
        /// refill that slot. A reserved card object is kept, with only isWanted reset, while a
        /// bought card is destroyed. The gold gem and every picked gem are destroyed, and
        /// index_click is reset to -1.
        /// </summary>
        private Sequence ClearChoose(GameObject thePlayer)
        {
            UserActionBean playerAction = thePlayer.GetComponent<Player>().actionBean;
            Sequence result = null;
            if (playerAction.card_click != null)
            {
                if (playerAction.index_click < 12)
                {
                    result = addCard(playerAction.index_click);
                }

                if (playerAction.isWanted)
                {
                    playerAction.isWanted = false;
                }
                else
                {
                    GameObject.Destroy(playerAction.card_click);
                }

                playerAction.card_click = null;
            }

            if (playerAction.stone_gold != null)
            {
                GameObject.Destroy(playerAction.stone_gold);
                playerAction.stone_gold = null;
            }

            foreach (GameObject g in playerAction.stones_click)
            {
                GameObject.Destroy(g);
            }

            // RemoveRange over the full count empties the list, leaving it ready for the next
            // move.
            playerAction.stones_click.RemoveRange(0, playerAction.stones_click.Count);

            playerAction.index_click = -1;
            
            // Online and History then call InvokeCompleteMessage, with no delay online and 1.0 s
            // in History.
            if (GameRuleSetting.instance().mode == GameMode.Online)
            {
                InvokeCompleteMessage(0f);
            }
            else if (GameRuleSetting.instance().mode == GameMode.History)
            {
                InvokeCompleteMessage(1.0f);
            }

            return result;
        }
        
        /// <summary>
        /// Advances index_turn and wraps it to 0 at the rule's player count, so with 3 players it
        /// runs 0, 1, 2, 0. startTurn is invoked by name 0.5 s later, so that method must keep that
        /// exact name.
        /// </summary>
        private void nextTurn()
        {
            index_turn++;
            if (index_turn == GameRuleSetting.instance().gameRule.num)
                index_turn = 0;


            Invoke("startTurn", 0.5f);
        }
        
        /// <summary>
        /// Serializes the local move recorded in actionBean into a room message and sends it
        /// through NetManager. state is set to Wait first and hasPost is set to true after sending.
        /// fromserver is false, which is how ReceiveMessage drops messages not sent by the server.
        /// </summary>
        private void PostSelfChoose(GameObject thePlayer)
        {
            UserActionBean chooseAction = thePlayer.GetComponent<Player>().actionBean;
            state = GameState.Wait;
            //协议类
            Dictionary<string,object> msg = new Dictionary<string, object>();
            msg.Add("code",(int)ReceiveMessageType.MessageType_POST_PICKCARD);
            msg.Add("fromserver",false);
            
            if (chooseAction.isWanted)
            {
                //预订卡牌
                Card cardScript = chooseAction.card_click.GetComponent<Card>();
                int isGold = 0;
                // A Unity object used as a condition tests that the gold gem is set and not
                // destroyed; gold goes out as 1 or 0.
                if (chooseAction.stone_gold)
                {
                    isGold = 1;
                }
                int command = 3;
                int cardId = chooseAction.index_click;
                // When index_click is 100, the action becomes 7 and cardid carries the card's
                // level instead of an index.
                if (chooseAction.index_click == 100)
                {
                    command = 7;
                    cardId = cardScript.bean.level;
                }
                msg.Add("body",
                    JsonMapper.ToJson(new ChooseResult()
                    {
                        action = command,
                        userid = thePlayer.GetComponent<Player>().bean.userid,
                        cardid = cardId,
                        id = cardScript.bean.id,
                        gold = isGold
                    }));
            }
            else if (chooseAction.card_click != null)
            {
                //购买卡牌
                Card cardScript = chooseAction.card_click.GetComponent<Card>();
                int command = 1;
                int cardId = chooseAction.index_click;
                // A card already reserved (IsOrder) is bought with action 4 instead of 1.
                if (cardScript.state == CardState.IsOrder)
                {
                    command = 4;
                }
                // Reserved slots are numbered from 26 locally, so they are sent 0-based: slot 27
                // goes out as cardid 1. Board indexes up to 11, and 100, are sent unchanged.
                if (cardId != 100 && cardId > 11)
                {
                    cardId -= 26;
                }
             
                msg.Add("body",
                    JsonMapper.ToJson(new ChooseResult()
                    {
                        action = command,
                        userid = thePlayer.GetComponent<Player>().bean.userid,
                        id = cardScript.bean.id,
                        cardid = cardId
                    }));
            }
            else
            {
                //拿宝石
                int white = 0;
                int blue = 0;
                int green = 0;
                int red = 0;
                int brown = 0;
                // Only colored gems are counted, with action 2; a gold gem is not part of
                // stones_click.
                foreach(GameObject g in chooseAction.stones_click)
                {
                    Stone stoneScript = g.GetComponent<Stone>();

                    switch (stoneScript.index)
                    {
                        case 15:
                            white++;
                            break;
                        case 16:
                            blue++;
                            break;
                        case 17:
                            green++;
                            break;
                        case 18:
                            red++;
                            break;
                        case 19:
                            brown++;
                            break;
                    }
                }
                msg.Add("body",
                    JsonMapper.ToJson(new ChooseResult()
                    {
                        action = 2,
                        userid = thePlayer.GetComponent<Player>().bean.userid,
                        white = white,
                        blue = blue,
                        green = green,
                        red = red,
                        brown = brown
                    }));
            }
            
            // hasPost is set only after the send call returns.
            NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(msg));
            chooseAction.hasPost = true;
        }
        
        /// <summary>
        /// Pays for theCard using the rule judgeCard checks. For each color, need is the cost minus
        /// the player's cards of that color, and that many gems are paid. If the player holds fewer
        /// gems of that color, all of them are paid and the rest is paid as gold (20). Example: a
        /// white cost of 5 with 1 white card and 2 white gems gives a need of 4, paid as 2 white
        /// and 2 gold. A need of zero or less pays nothing, because the loops do not run.
        /// </summary>
        private void PlayerPayBackStones(GameObject thePlayer, GameObject theCard)
        {
            Card cardScript = theCard.GetComponent<Card>();
            Player playerScript = thePlayer.GetComponent<Player>();

            //将bonus拆解成颜色
            int whiteCards = playerScript.bean.whiteCards.Count;
            int blueCards = playerScript.bean.blueCards.Count;
            int greenCards = playerScript.bean.greenCards.Count;
            int redCards = playerScript.bean.redCards.Count;
            int brownCards = playerScript.bean.brownCards.Count;

            //扣除卡牌给的折扣 最终计算栏
            //白色
            int need = cardScript.bean.white-whiteCards;
            if (need <= playerScript.bean.stones.white)
            {
                for (int i = 0; i < need; i++)
                {
                    PayStone(thePlayer, 15);
                }
            }
            else
            {
                int needGold = need - playerScript.bean.stones.white;
                // The gem count is read into a local before paying, so the loop bound does not
                // follow the live count while gems are paid.
                int WhiteStone = playerScript.bean.stones.white;
                for (int i = 0; i < WhiteStone; i++)
                {
                    PayStone(thePlayer, 15);
                }
                for (int i = 0; i < needGold; i++)
                {
                    PayStone(thePlayer, 20);
                }
            }
            
            //蓝色
            need = cardScript.bean.blue-blueCards;
            if (need <= playerScript.bean.stones.blue)
            {
                for (int i = 0; i < need; i++)
                {
                    PayStone(thePlayer, 16);
                }
            }
            else
            {
                int needGold = need - playerScript.bean.stones.blue;
                int BlueStone = playerScript.bean.stones.blue;
                for (int i = 0; i < BlueStone; i++)
                {
                    PayStone(thePlayer, 16);
                }
                for (int i = 0; i < needGold; i++)
                {
                    PayStone(thePlayer, 20);
                }
            }
            
            //绿色
            need = cardScript.bean.green-greenCards;
            if (need <= playerScript.bean.stones.green)
            {
                for (int i = 0; i < need; i++)
                {
                    PayStone(thePlayer, 17);
                }
            }
            else
            {
                int needGold = need - playerScript.bean.stones.green;
                int GreenStone = playerScript.bean.stones.green;
                for (int i = 0; i < GreenStone; i++)
                {
                    PayStone(thePlayer, 17);
                }
                for (int i = 0; i < needGold; i++)
                {
                    PayStone(thePlayer, 20);
                }
            }
            
            //红色
            need = cardScript.bean.red-redCards;
            if (need <= playerScript.bean.stones.red)
            {
                for (int i = 0; i < need; i++)
                {
                    PayStone(thePlayer, 18);
                }
            }
            else
            {
                int needGold = need - playerScript.bean.stones.red;
                int RedStone = playerScript.bean.stones.red;
                for (int i = 0; i < RedStone; i++)
                {
                    PayStone(thePlayer, 18);
                }
                for (int i = 0; i < needGold; i++)
                {
                    PayStone(thePlayer, 20);
                }
            }
            
            //褐色
            need = cardScript.bean.brown-brownCards;
            if (need <= playerScript.bean.stones.brown)
            {
                for (int i = 0; i < need; i++)
                {
                    PayStone(thePlayer, 19);
                }
            }
            else
            {
                int needGold = need - playerScript.bean.stones.brown;
                int BrownStone = playerScript.bean.stones.brown;
                for (int i = 0; i < BrownStone; i++)
                {
                    PayStone(thePlayer, 19);
                }
                for (int i = 0; i < needGold; i++)
                {
                    PayStone(thePlayer, 20);
                }
            }
        }
    }
}
