/*
 * Runs the turn flow and the table taps of the gem game. startTurn marks the player whose seat is
 * index_turn. It either hands control to the local player (state PlayerTurn) or plays the other
 * seat itself (state Wait), choosing a display card to buy, a reserved card to buy, a card to
 * reserve with gold, or up to three stones. Stones are identified by index 15 to 20 (white, blue,
 * green, red, brown, gold), which also picks the pile list and the cardGroup child used as that
 * pile's anchor, while display slots 0 to 11 hold face-up cards. The local player's picks build up
 * in the Player's actionBean (stones_click, card_click, stone_gold, isWanted); clickStone,
 * longTapCard and clickDeleteStone add to or undo them, and sendBackStone undoes one stone.
 * addCard refills a display slot from the deck of the matching level and returns the move
 * animation.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

namespace Stones
{
    /// <summary>
    /// 宝石之城的主控制类
    /// </summary>
	public partial class StonesGame:AlvaraGameControl
	{
        #region 游戏逻辑
        /// <summary>
        /// 开始一个回合。
        /// </summary>
        private void startTurn()
        {

            // index_turn is used directly as an index into players, so it must be a valid seat;
            // the GameObject found here is compared with me below to decide whether the local
            // player or the automatic move acts.
            GameObject player_turn = players[index_turn];

            //把座次牌移动到最后一位，就不会被筹码遮挡住了。
            player_turn.transform.SetAsLastSibling();

            //把正在进行的玩家高亮显示，即显示人物的高亮背景图
            HighlightTurnPlayer(player_turn);

            // On the local player's turn only the state, sound, toast and card highlights are set
            // here; the move itself is then made through clickStone and longTapCard, which both
            // return early unless state is PlayerTurn.
            if (me == player_turn)
            {

                audioPlayer.playSound(audioPlayer.sounds[1]);

                // stepCount is advanced only on the local player's turns, never for the automatic
                // seats handled in the else branch.
                stepCount++;

                state = GameState.PlayerTurn;

                ShowToast("该你选了!");

                HandleCardHighlight(true);

            }
            else
            {
                // Setting state to Wait makes the local tap handlers ignore input while the
                // automatic move below plays out.
                HandleCardHighlight(false);
                state = GameState.Wait;

                //其他玩家自动操作
                Player playerScript = player_turn.GetComponent<Player>();
                // The seat's own actionBean is only touched below when the automatic move reserves
                // a card, where isWanted is set on it.
                UserActionBean actions = playerScript.actionBean;

                // 找出一个最适合自己的卡牌牌
                GameObject card_click = null;
                // Takes the first display slot, in showCards order, whose card judgeCard accepts
                // for this seat; null slots are skipped and the search stops at the first match.
                foreach (var item in showCards)
                {
                    if (item != null)
                    {
                        Card k = item.GetComponent<Card>();
                        if (judgeCard(player_turn, k.bean))
                        {
                            card_click = item;
                            break;
                        }
                    }
                }

                // 找出一张可以购买的预定卡牌
                CardBean cardReach_order = null;
                // Same first-match search over this seat's reserved cards in bean.wanteds; its
                // result is used only when no display card qualified above.
                foreach (var item in playerScript.bean.wanteds)
                {
                    if (judgeCard(player_turn, item))
                    {
                        cardReach_order = item;
                        break;
                    }
                }


                // Priority is fixed: a qualifying display card beats a qualifying reserved card,
                // which beats the reserve-or-take-stones fallback further down.
                if (card_click != null)
                {
                    Card cardScript = card_click.GetComponent<Card>();

                    // The choose box opens first, the card choice starts from its onComplete, and
                    // playerChoosed ends the turn when the card tween completes; if OpenChooseBox
                    // returns null, none of these steps runs.
                    Tweener openTweener = OpenChooseBox(player_turn);
                    if (openTweener != null)
                    {
                        openTweener.onComplete = () =>
                        {
                            playerChooseCard(player_turn, cardScript.index).onComplete = () =>
                          {
                              playerChoosed(player_turn);
                          };
                        };
                    }

                }
                else if (cardReach_order != null)
                {
                    Tweener openTweener = OpenChooseBox(player_turn);
                    if (openTweener != null)
                    {
                        openTweener.onComplete = () =>
                        {
                            // A reserved card has no display slot, so otherPlayerChooseOrder
                            // builds a separate card object for it instead of passing a slot index
                            // to playerChooseCard.
                            otherPlayerChooseOrder(player_turn, cardReach_order).onComplete = () =>
                        {
                            playerChoosed(player_turn);
                        };
                        };
                    }
                }
                else
                {
                    // 找出所需筹码最少的展示卡牌
                    GameObject card_max = null;
                    // card_max ends up holding the display card with the smallest stonesNeed();
                    // the strict > keeps the earlier slot on a tie, e.g. needs of 5, 3, 3 in slots
                    // 0, 1, 2 pick slot 1.
                    foreach (var item in showCards)
                    {
                        if (item != null)
                        {
                            if (card_max == null)
                            {
                                card_max = item;
                                continue;
                            }
                            Card card_max_bean = card_max.GetComponent<Card>();
                            Card card_bean = item.GetComponent<Card>();
                            if (card_max_bean.bean.stonesNeed() > card_bean.bean.stonesNeed())
                            {
                                card_max = item;
                            }
                        }
                    }

                    // cardScript is null only when every display slot is null, which rules out the
                    // reserve case and skips the colour-matching pass below.
                    Card cardScript = card_max != null ? card_max.GetComponent<Card>() : null;


                    //几种类型。
                    // 1.己方筹码数量大于等于8 且预定的卡牌数量小于3 且有展示的卡牌时， 去预定展示的卡牌
                    if (playerScript.bean.stones.allStoneNum() >= 8 && playerScript.bean.wanteds.Count < 3 && cardScript != null)
                    {
                        // Example: a seat holding 8 stones in total with 2 reserved cards reserves
                        // the cheapest display card; with 7 stones, or with 3 reservations, it
                        // takes stones instead.
                        actions.isWanted = true;
                        Tweener openTweener = OpenChooseBox(player_turn);
                        if (openTweener != null)
                        {
                            openTweener.onComplete = () =>
                            {
                                Tweener chooseTweener = playerChooseCard(player_turn, cardScript.index);
                                // A gold stone (index 20) is taken with the reserved card only
                                // while the gold pile is not empty; its animation starts right
                                // after the card's, and the turn ends on the card tween, not the
                                // gold one.
                                if (goldStones.Count > 0)
                                {
                                    playerChooseStone(player_turn, 20);
                                }
                                chooseTweener.onComplete = () =>
                                {
                                    playerChoosed(player_turn);
                                };
                            };
                        }

                    }
                    else// 2.其他情况， 去拿筹码
                    {
                        // hasChoose caps the automatic pick at three stones; it is a local of this
                        // call captured by the closure, so the count starts at zero every time
                        // this branch runs.
                        int hasChoose = 0;
                        Tweener order = OpenChooseBox(player_turn);
                        order.onComplete = () =>
                        {
                            // All picks are appended to one Sequence, so the stone animations play
                            // one after another instead of at the same time.
                            Sequence sequence = DOTween.Sequence();
                            if (cardScript != null)
                            {
                                // First pass: for white, blue, green, red and brown in that order,
                                // takes one stone when the pile is not empty, the seat holds fewer
                                // of that colour than the cheapest card costs, and JudgeStone
                                // allows it.
                                if (hasChoose < 3 && whiteStones.Count > 0 && playerScript.bean.stones.white < cardScript.bean.white && JudgeStone(player_turn, 15))
                                {
                                    sequence.Append(playerChooseStone(player_turn, 15));
                                    hasChoose++;
                                }
                                if (hasChoose < 3 && blueStones.Count > 0 && playerScript.bean.stones.blue < cardScript.bean.blue && JudgeStone(player_turn, 16))
                                {
                                    sequence.Append(playerChooseStone(player_turn, 16));
                                    hasChoose++;
                                }
                                if (hasChoose < 3 && greenStones.Count > 0 && playerScript.bean.stones.green < cardScript.bean.green && JudgeStone(player_turn, 17))
                                {
                                    sequence.Append(playerChooseStone(player_turn, 17));
                                    hasChoose++;
                                }
                                if (hasChoose < 3 && redStones.Count > 0 && playerScript.bean.stones.red < cardScript.bean.red && JudgeStone(player_turn, 18))
                                {
                                    sequence.Append(playerChooseStone(player_turn, 18));
                                    hasChoose++;
                                }
                                if (hasChoose < 3 && brownStones.Count > 0 && playerScript.bean.stones.brown < cardScript.bean.brown && JudgeStone(player_turn, 19))
                                {
                                    sequence.Append(playerChooseStone(player_turn, 19));
                                    hasChoose++;
                                }
                            }
                            // Second pass fills the remaining picks in a fixed red, blue, brown,
                            // white, green order without looking at any card; a colour already
                            // taken above can come up again and JudgeStone decides whether the
                            // repeat is allowed. Example: if the first pass took only blue, this
                            // pass tries red and then blue, and stops once three are taken.
                            if (hasChoose < 3 && redStones.Count > 0 && JudgeStone(player_turn, 18))
                            {
                                sequence.Append(playerChooseStone(player_turn, 18));
                                hasChoose++;
                            }
                            if (hasChoose < 3 && blueStones.Count > 0 && JudgeStone(player_turn, 16))
                            {
                                sequence.Append(playerChooseStone(player_turn, 16));
                                hasChoose++;
                            }
                            if (hasChoose < 3 && brownStones.Count > 0 && JudgeStone(player_turn, 19))
                            {
                                sequence.Append(playerChooseStone(player_turn, 19));
                                hasChoose++;
                            }
                            if (hasChoose < 3 && whiteStones.Count > 0 && JudgeStone(player_turn, 15))
                            {
                                sequence.Append(playerChooseStone(player_turn, 15));
                                hasChoose++;
                            }
                            if (hasChoose < 3 && greenStones.Count > 0 && JudgeStone(player_turn, 17))
                            {
                                sequence.Append(playerChooseStone(player_turn, 17));
                                hasChoose++;
                            }

                            // Set after every append, so playerChoosed runs once, when the whole
                            // Sequence has finished.
                            sequence.onComplete = () =>
                            {
                                playerChoosed(player_turn);
                            };
                        };

                    }
                }


            }
        }


        /// <summary>
        /// 将当前轮到的玩家头像设置为高亮
        /// </summary>
        private void HighlightTurnPlayer(GameObject thePlayer)
        {
            // Child 0 of each seat object is turned on only for thePlayer and off for every other
            // seat, so at most one seat shows the highlight background at a time.
            foreach (GameObject player in players)
            {
                GameObject go = player.transform.GetChild(0).gameObject;
                go.SetActive(player == thePlayer);
            }
        }

        /// <summary>
        /// 自动给指定玩家选卡牌。
        /// </summary>
        /// <param name="thePlayer">玩家。</param>
        /// <param name="bean"> 卡牌的详细信息 </param>
        private Tweener otherPlayerChooseOrder(GameObject thePlayer, CardBean bean)
        {
            // 展示的卡牌的预设
            GameObject gameObject = Instantiate(Resources.Load("Prefabs/Stones/card") as GameObject);
            // Builds the card from the same prefab and with the same sprite rules as addCard, but
            // the result is never stored in showCards and gets no tap callbacks.
            Image card_image = gameObject.GetComponent<Image>();

            // 加载卡牌的图片
            switch (bean.fcolor)
            {
                // fcolor 1 to 5 selects the white, blue, green, red or brown background with the
                // level appended, e.g. fcolor 2 at level 3 loads bg_blue3; any other fcolor leaves
                // the prefab's own sprite.
                case 1:
                    card_image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_white" + bean.level).GetComponent<SpriteRenderer>().sprite;
                    break;
                case 2:
                    card_image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_blue" + bean.level).GetComponent<SpriteRenderer>().sprite;
                    break;
                case 3:
                    card_image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_green" + bean.level).GetComponent<SpriteRenderer>().sprite;
                    break;
                case 4:
                    card_image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_red" + bean.level).GetComponent<SpriteRenderer>().sprite;
                    break;
                case 5:
                    card_image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_brown" + bean.level).GetComponent<SpriteRenderer>().sprite;
                    break;
            }

            // Child 0 is the score badge; it is switched on and given the num<score>_stone sprite
            // only when score is above 0.
            if (bean.score > 0)
            {
                Transform scoreT = gameObject.transform.GetChild(0);
                scoreT.gameObject.SetActive(true);
                Image scoreI = scoreT.GetComponent<Image>();
                scoreI.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/num" + bean.score + "_stone").GetComponent<SpriteRenderer>().sprite;
            }

            Transform stoneT = null;
            Transform stoneC = null;
            Transform stoneN = null;
            // Costs are read in white, blue, green, red, brown order, and badges from child 1
            // onward are filled only for non-zero costs, packed together: costs 0, 3, 0, 2, 0 fill
            // child 1 with blue 3 and child 2 with red 2.
            int[] arr = new int[] { bean.white, bean.blue, bean.green, bean.red, bean.brown };
            int tag = 1;
            for (int i = 0; i < arr.Length; i++)
            {
                int count = arr[i];
                if (count > 0)
                {
                    stoneT = gameObject.transform.GetChild(tag);
                    stoneT.gameObject.SetActive(true);
                    stoneC = stoneT.GetChild(0);
                    stoneN = stoneT.GetChild(1);
                    Text stoneNum = stoneN.GetComponent<Text>();
                    stoneNum.text = count.ToString();
                    Image stoneCount = stoneC.GetComponent<Image>();
                    // i is the colour's position in arr while tag is the badge slot, so the two
                    // differ once a zero cost has been skipped; the switch therefore goes by i.
                    switch (i)
                    {
                        case 0:
                            stoneCount.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_whiteStoneNum").GetComponent<SpriteRenderer>().sprite;
                            stoneNum.color = CommonFunc.HexToColor("717171FF");
                            break;
                        case 1:
                            stoneCount.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_blueStoneNum").GetComponent<SpriteRenderer>().sprite;
                            stoneNum.color = CommonFunc.HexToColor("AEFCFFFF");
                            break;
                        case 2:
                            stoneCount.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_greenStoneNum").GetComponent<SpriteRenderer>().sprite;
                            stoneNum.color = CommonFunc.HexToColor("E3FFBCFF");
                            break;
                        case 3:
                            stoneCount.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_redStoneNum").GetComponent<SpriteRenderer>().sprite;
                            stoneNum.color = CommonFunc.HexToColor("FFD7B6FF");
                            break;
                        case 4:
                            stoneCount.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_brownStoneNum").GetComponent<SpriteRenderer>().sprite;
                            stoneNum.color = CommonFunc.HexToColor("FFB866FF");
                            break;
                    }
                    tag++;
                }
            }



            // index 100 lies outside display slots 0 to 11, so this card refers to no showCards
            // entry; state IsOrder is what clickStone and longTapCard check to undo it through
            // SendBackOrderCard.
            Card cardScript = gameObject.GetComponent<Card>();
            cardScript.bean = bean;
            cardScript.index = 100;
            cardScript.state = CardState.IsOrder;

            return ChooseOrderCard(thePlayer, gameObject);
        }

        /// <summary>
        /// 添加牌堆中的卡牌到场景中
        /// </summary>
        /// <param name="index">在展示栏的哪个位置</param>
        private Sequence addCard(int index)
        {
            // 展示某一等级的 可写第一张及 下张卡牌的gameObject
            GameObject top = null, bottom = null;

            // 根据当前的index 来判断从哪个等级的卡组是拿
            if (index < 4)
            {

                // Slots 0 to 3 draw from level3Cards, 4 to 7 from level2Cards and 8 to 11 from
                // level1Cards; an index of 12 or more matches no deck and leaves top null. The
                // last list element is the deck's top, and bottom peeks at the new top once it is
                // removed.
                if (level3Cards.Count > 0)
                {
                    top = level3Cards[level3Cards.Count - 1];
                    level3Cards.RemoveAt(level3Cards.Count - 1);
                    if (level3Cards.Count > 0)
                    {
                        bottom = level3Cards[level3Cards.Count - 1];
                    }
                }

            }
            else if (index < 8)
            {
                if (level2Cards.Count > 0)
                {
                    top = level2Cards[level2Cards.Count - 1];
                    level2Cards.RemoveAt(level2Cards.Count - 1);
                    if (level2Cards.Count > 0)
                    {
                        bottom = level2Cards[level2Cards.Count - 1];
                    }
                }
            }
            else if (index < 12)
            {
                if (level1Cards.Count > 0)
                {
                    top = level1Cards[level1Cards.Count - 1];
                    level1Cards.RemoveAt(level1Cards.Count - 1);
                    if (level1Cards.Count > 0)
                    {
                        bottom = level1Cards[level1Cards.Count - 1];
                    }
                }
            }

            // 如果获取的GameObject不存在， 直接返回空
            if (top == null)
            {
                // Null comes back for an empty deck or an out-of-range slot, so callers have to
                // check the result before setting onComplete on it.
                return null;
            }

            // 如果bottom不为空，移动堆叠的位置
            if (bottom != null)
            {
                //移动牌堆。 
                Vector3 v = bottom.transform.localPosition;
                // Shifts the newly exposed deck card 4 units right and 4 units down in its
                // parent's local space.
                v.x += 4;
                v.y -= 4;
                bottom.transform.localPosition = v;
            }

            // 创建一个预制牌组CARD
            GameObject cardObj = Instantiate(Resources.Load("Prefabs/Stones/card") as GameObject);

            // 展示卡牌不同状态 的位置
            Transform showTrans = cardGroup.transform.GetChild(index);

            // 获取拿出来板子的卡牌详细信息
            Card topScript = top.GetComponent<Card>();
            // The deck card's CardBean is handed to the new card, which is why top is destroyed
            // only after this point.
            CardBean bean = topScript.bean;


            // 为新创建对象添加对应的卡牌背景颜色 及
            Image card_image = cardObj.GetComponent<Image>();
            // 加载卡牌的图片
            switch (bean.fcolor)
            {
                case 1:
                    card_image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_white" + bean.level).GetComponent<SpriteRenderer>().sprite;
                    break;
                case 2:
                    card_image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_blue" + bean.level).GetComponent<SpriteRenderer>().sprite;
                    break;
                case 3:
                    card_image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_green" + bean.level).GetComponent<SpriteRenderer>().sprite;
                    break;
                case 4:
                    card_image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_red" + bean.level).GetComponent<SpriteRenderer>().sprite;
                    break;
                case 5:
                    card_image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_brown" + bean.level).GetComponent<SpriteRenderer>().sprite;
                    break;
            }
            // Score and cost badges follow the same layout as in otherPlayerChooseOrder, including
            // the packing of non-zero costs from child 1 onward.
            if (bean.score > 0)
            {
                Transform scoreT = cardObj.transform.GetChild(0);
                scoreT.gameObject.SetActive(true);
                Image scoreI = scoreT.GetComponent<Image>();
                scoreI.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/num" + bean.score + "_stone").GetComponent<SpriteRenderer>().sprite;
            }

            Transform stoneT = null;
            Transform stoneC = null;
            Transform stoneN = null;
            int[] arr = new int[] { bean.white, bean.blue, bean.green, bean.red, bean.brown };
            int tag = 1;
            for (int i = 0; i < arr.Length; i++)
            {
                int count = arr[i];
                if (count > 0)
                {
                    stoneT = cardObj.transform.GetChild(tag);
                    stoneT.gameObject.SetActive(true);
                    stoneC = stoneT.GetChild(0);
                    stoneN = stoneT.GetChild(1);
                    Text stoneNum = stoneN.GetComponent<Text>();
                    stoneNum.text = count.ToString();
                    Image stoneCount = stoneC.GetComponent<Image>();
                    switch (i)
                    {
                        case 0:
                            stoneCount.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_whiteStoneNum").GetComponent<SpriteRenderer>().sprite;
                            stoneNum.color = CommonFunc.HexToColor("717171FF");
                            break;
                        case 1:
                            stoneCount.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_blueStoneNum").GetComponent<SpriteRenderer>().sprite;
                            stoneNum.color = CommonFunc.HexToColor("AEFCFFFF");
                            break;
                        case 2:
                            stoneCount.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_greenStoneNum").GetComponent<SpriteRenderer>().sprite;
                            stoneNum.color = CommonFunc.HexToColor("E3FFBCFF");
                            break;
                        case 3:
                            stoneCount.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_redStoneNum").GetComponent<SpriteRenderer>().sprite;
                            stoneNum.color = CommonFunc.HexToColor("FFD7B6FF");
                            break;
                        case 4:
                            stoneCount.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_brownStoneNum").GetComponent<SpriteRenderer>().sprite;
                            stoneNum.color = CommonFunc.HexToColor("FFB866FF");
                            break;
                    }
                    tag++;
                }
            }

            // 重置展示卡牌的状态
            Card cardScript = cardObj.GetComponent<Card>();
            cardScript.bean = bean;
            // The slot index stored here is what startTurn and longTapCard pass to
            // playerChooseCard, and what longTapCard compares with actions.index_click.
            cardScript.index = index;
            cardScript.state = CardState.IsShowing;
            // Only display cards get tap and long-tap handlers; the card built by
            // otherPlayerChooseOrder gets neither.
            cardScript.clickCallBack = clickCard;
            cardScript.longTapCallBack = longTapCard;
            // 将创建的物体，放到展示数组的相应位置
            showCards[index] = cardObj;

            // 渲染卡牌的状态
            HandleCardHighlight(index_turn == meSeat);

            // 将创建的对象放在展示区域。
            cardObj.transform.Rotate(new Vector3(0, 60, 0));
            // Parenting without keeping the world position and then setting localPosition from the
            // deck card's world position makes the new card appear exactly where the deck's top
            // was, still turned 60 degrees about y.
            cardObj.transform.SetParent(showCardsLayer.transform, false);
            cardObj.transform.localPosition = showCardsLayer.transform.InverseTransformPoint(top.transform.position);
            // The deck object is destroyed only after its position has been read for the new card.
            Destroy(top);
            cardObj.transform.SetAsLastSibling();

            //卡组的动画效果
            Sequence cardMoveSequence = DOTween.Sequence();
            // The turn back to 0 and a 70-unit local shift to the right run together, then the
            // move to the slot follows, so the whole animation lasts two AnimationTime periods.
            cardMoveSequence.Join(cardObj.transform.DORotate(new Vector3(0, 0, 0), AnimationTime));

            var a = cardObj.transform.localPosition;
            a.x += 70;
            // The shifted point is converted back to world space because DOMove takes world
            // coordinates, and showTrans.position is already in world space.
            cardMoveSequence.Join(cardObj.transform.DOMove(showCardsLayer.transform.TransformPoint(a), AnimationTime));
            cardMoveSequence.Append(cardObj.transform.DOMove(showTrans.position, AnimationTime));
            // 返回值是个动画，可以在函数调用时使用。
            return cardMoveSequence;
        }

        /// <summary>
        /// 响应点击筹码的事件。
        /// </summary>
        /// <param name="stoneScript">筹码对象被绑定的脚本。</param>
        private void clickStone(Stone stoneScript)
        {
            // History mode ignores every stone tap.
            if (GameRuleSetting.instance().mode == GameMode.History)
            {
                return;
            }

            if (GameRuleSetting.instance().mode == GameMode.Guide)
            {
                // In guide mode only the stone the current step asks for passes, and only on guide
                // page 1: step 0 expects 15, step 1 expects 16, step 2 expects 17. It advances the
                // guide and then falls through to the normal handling below.
                if (guidePageIndex == 1 && stoneScript.index == (15 + guidePageStep) && guidePageStep < 3)
                {
                    StartNextGuideStep();
                }
                else
                {
                    return;
                }
            }

            // While another seat is playing (state Wait) taps do nothing.
            if (state != GameState.PlayerTurn)
            {
                return;
            }

            UserActionBean actions = me.GetComponent<Player>().actionBean;

            // 这个是金色的筹码处理， 点击已选中的金色筹码时，会将它和选中的卡牌放回原来的位置及状态
            if (stoneScript.index == 20)
            {
                // A tap on gold only undoes a gold stone already held as actions.stone_gold,
                // together with the selected card through sendBackCard; any other tap on the gold
                // pile does nothing.
                if (stoneScript.gameObject == actions.stone_gold)
                {
                    sendBackStone(actions.stone_gold);
                    sendBackCard();
                }

                return;
            }

            // 如果选中的筹码是已经点击的筹码， 将其筹码放回原来的位置及状态
            if (stoneScript.choosed)
            {
                // A second tap on a stone that is already chosen returns it to its pile.
                GameObject card_back = stoneScript.gameObject;
                sendBackStone(card_back);
            }
            else // 如果没被选中， 处理玩家的操作及将其加入到玩家的操作集中
            {
                // Before a stone is added, any selected card is undone by the call that matches
                // its state, and the gold taken with it is returned, so a card choice and stone
                // picks are not kept together.
                if (actions.card_click != null)
                {
                    Card card = actions.card_click.GetComponent<Card>();
                    if (card.state == CardState.IsOrder)
                    {
                        SendBackOrderCard();
                    }
                    else if (card.state == CardState.IsShowing)
                    {
                        sendBackCard();
                    }
                    else
                    {
                        SendBackOrderInCards();
                    }

                    if (actions.stone_gold != null)
                    {
                        sendBackStone(actions.stone_gold);
                    }
                }

                // 如果玩家可以点击， 就加入序列。
                if (JudgeStone(this.me, stoneScript.index))
                {
                    // forbidClick stops a second stone from starting while the choose box is still
                    // opening; it is cleared when the open tween finishes, or at once when there
                    // is no tween.
                    if (forbidClick)
                    {
                        return;
                    }

                    forbidClick = true;

                    Tweener openSeq = OpenChooseBox(me);
                    if (openSeq != null)
                    {
                        openSeq.onComplete = () =>
                        {
                            forbidClick = false;
                            // += keeps any onComplete already set on the returned tween, unlike
                            // the = assignments used elsewhere in this class.
                            playerChooseStone(me, stoneScript.index).onComplete += () =>
                            {
                                // The submit button appears once three stones are chosen, or
                                // earlier when JudgeHaveStones returns false.
                                if (actions.stones_click.Count == 3 || !JudgeHaveStones())
                                {
                                    ShowSubmitBtn();
                                }
                            };
                        };
                    }
                    else
                    {
                        forbidClick = false;
                        playerChooseStone(me, stoneScript.index).onComplete += () =>
                        {
                            if (actions.stones_click.Count == 3 || !JudgeHaveStones())
                            {
                                ShowSubmitBtn();
                            }
                        };
                    }
                }
            }
        }


        /// <summary>
        /// 将选中的筹码放回去
        /// </summary>
        /// <param name="stone_back">被选中的筹码</param>
        private Tweener sendBackStone(GameObject stone_back)
        {
            // Always works on the local player's actionBean and choose-box slots, so it undoes
            // only the local player's picks.
            UserActionBean actions = me.GetComponent<Player>().actionBean;
            //点击筹码后放回时判断有无提交按钮，然后提交按钮消失
            btn_submit.SetActive(false);

            // Child 0 of the stone is hidden and choosed is cleared, so a later tap treats the
            // stone as unpicked again.
            GameObject stone_back_num = stone_back.transform.GetChild(0).gameObject;
            stone_back_num.SetActive(false);

            Stone stoneScript = stone_back.GetComponent<Stone>();
            stoneScript.choosed = false;
            if (stoneScript.index != 20)
            {
                // After the removal the remaining stones move up, and each one whose index_choose
                // no longer matches its place flies to slot i+1 under the player's child 1.
                // Example: white, blue and red chosen as 1, 2 and 3; returning blue leaves white
                // at 1 and moves red from 3 to slot 2.
                actions.stones_click.Remove(stone_back);
                Transform choosed_trans = me.transform.GetChild(1);
                for (int i = 0; i < actions.stones_click.Count; i++)
                {
                    GameObject stone = actions.stones_click[i];
                    if (stone != null)
                    {
                        Stone stoneScript1 = stone.GetComponent<Stone>();
                        if (stoneScript1.index_choose != (i + 1))
                        {
                            stoneScript1.index_choose = (i + 1);
                            Transform trans = choosed_trans.GetChild(i + 1);
                            stone.transform.DOMove(trans.position, AnimationTime);
                        }
                    }
                }
            }
            // The stone's index is also the cardGroup child that anchors its pile;
            // ChangeStonePosition gets the pile count from before the Add, so the returned stone
            // goes to the next place on the stack.
            Transform source_trans = cardGroup.transform.GetChild(stoneScript.index);
            Vector3 v = source_trans.localPosition;
            switch (stoneScript.index)
            {
                case 15:
                    v = ChangeStonePosition(v, whiteStones.Count);
                    whiteStones.Add(stone_back);
                    showStonesNum(15);
                    break;
                case 16:
                    v = ChangeStonePosition(v, blueStones.Count);
                    blueStones.Add(stone_back);
                    showStonesNum(16);
                    break;
                case 17:
                    v = ChangeStonePosition(v, greenStones.Count);
                    greenStones.Add(stone_back);
                    showStonesNum(17);
                    break;
                case 18:
                    v = ChangeStonePosition(v, redStones.Count);
                    redStones.Add(stone_back);
                    showStonesNum(18);
                    break;
                case 19:
                    v = ChangeStonePosition(v, brownStones.Count);
                    brownStones.Add(stone_back);
                    showStonesNum(19);
                    break;
                case 20:
                    v = ChangeStonePosition(v, goldStones.Count);
                    // Clearing stone_gold is what later makes clickStone and longTapCard see that
                    // no gold is held.
                    actions.stone_gold = null;
                    goldStones.Add(stone_back);
                    showStonesNum(20);
                    break;
                default:
                    break;
            }
            ShowSelfStonesNum(true);
            // Reparenting keeps the world position, so the stone starts its flight from where it
            // currently sits.
            stone_back.transform.SetParent(stonesLayer.transform, true);
            stone_back.transform.localPosition = stonesLayer.transform.InverseTransformPoint(stone_back.transform.position);
            // The target is v converted from this object's local space to world space, since
            // DOMove takes world coordinates; the pile's sound plays on arrival.
            Tweener back_tweener = stone_back.transform.DOMove(transform.TransformPoint(v), AnimationTime);
            back_tweener.onComplete = () =>
            {
                AlvaraAudioPlayer cap = stone_back.GetComponent<AlvaraAudioPlayer>();
                cap.playSound(cap.sounds[1]);
            };

            // The choose box closes when the last ordinary stone has left stones_click; returning
            // the gold stone alone never closes it.
            if (stoneScript.index != 20 && actions.stones_click.Count == 0)
            {
                CloseChooseBox(me);
            }
            return back_tweener;
        }
        /// <summary>
        /// 长按选中，或提交卡牌
        /// </summary>
        private void longTapCard(Card cardScript)
        {
            // History mode ignores long taps.
            if (GameRuleSetting.instance().mode == GameMode.History)
            {
                return;
            }

            if (GameRuleSetting.instance().mode == GameMode.Guide)
            {
                UserActionBean action = me.GetComponent<Player>().actionBean;
                // In guide mode the only accepted long tap is on display slot 9 at guide step 2
                // with no card selected yet; it advances the guide and continues.
                if (guidePageStep == 2 && cardScript.index == 9 && action.card_click == null)
                {
                    StartNextGuideStep();
                }
                else
                {
                    return;
                }
            }

            // 如果不是当前玩家操作，则直接返回
            if (state != GameState.PlayerTurn)
            {
                return;
            }

            UserActionBean actions = me.GetComponent<Player>().actionBean;

            // 如果点击的是显示的卡牌
            if (cardScript.state == CardState.IsShowing)
            {
                Player p = me.GetComponent<Player>();
                // A display card can be reserved only while the local player holds fewer than 3
                // reserved cards; otherwise the long tap does nothing.
                if (p.bean.wanteds.Count < 3)
                {
                    if (actions.stones_click.Count > 0)
                    {
                        // sendBackStone removes the stone from stones_click, so the loop runs the
                        // original count of times and always returns element 0.
                        int count = actions.stones_click.Count;
                        for (int i = 0; i < count; i++)
                        {
                            sendBackStone(actions.stones_click[0]);
                        }
                    }
                    // A long tap on the card already selected is ignored, but only after its
                    // stones have been returned above.
                    if (actions.index_click == cardScript.index)
                    {
                        return;
                    }

                    if (actions.card_click != null)
                    {
                        Card card = actions.card_click.GetComponent<Card>();
                        if (card.state == CardState.IsOrder)
                        {
                            SendBackOrderCard();
                        }
                        else if (card.state == CardState.IsShowing)
                        {
                            sendBackCard();
                        }
                        else
                        {
                            SendBackOrderInCards();
                        }

                        if (actions.stone_gold != null)
                        {
                            sendBackStone(actions.stone_gold);
                        }
                    }

                    // As in clickStone, the guard comes after the undo steps, so a blocked long
                    // tap still cancels the previous selection.
                    if (forbidClick)
                    {
                        return;
                    }

                    forbidClick = true;

                    Tweener openSeq = OpenChooseBox(me);
                    if (openSeq != null)
                    {
                        openSeq.onComplete = () =>
                        {
                            forbidClick = false;

                            // The submit button shows when the card tween completes; isWanted
                            // marks the move as a reservation, and a gold stone is added when the
                            // gold pile is not empty, its animation started right after the card's
                            // instead of chained to it.
                            playerChooseCard(me, cardScript.index).onComplete = () =>
                            {
                                ShowSubmitBtn();
                            };

                            actions.isWanted = true;
                            if (goldStones.Count > 0)
                            {
                                playerChooseStone(me, 20);
                            }
                        };
                    }
                    else
                    {
                        forbidClick = false;
                        playerChooseCard(me, cardScript.index).onComplete = () =>
                        {
                            ShowSubmitBtn();
                        };

                        actions.isWanted = true;
                        if (goldStones.Count > 0)
                        {
                            playerChooseStone(me, 20);
                        }
                    }
                }
            }
            else // 如果点击的是展示区域以外的卡牌
            {
                // For cards outside the display, a long tap on a different card with the same
                // state and level as the current selection is ignored.
                if (actions.card_click != null)
                {
                    Card card = actions.card_click.GetComponent<Card>();
                    if (card.state == cardScript.state && card.bean.level == cardScript.bean.level && actions.card_click.GetComponent<Card>().bean.id != cardScript.bean.id)
                    {
                        return;
                    }
                }

                Player p = me.GetComponent<Player>();
                if (p.bean.wanteds.Count < 3)
                {
                    if (actions.stones_click.Count > 0)
                    {
                        int count = actions.stones_click.Count;
                        for (int i = 0; i < count; i++)
                        {
                            sendBackStone(actions.stones_click[0]);
                        }
                    }

                    // Long-tapping the selected card's id again cancels the deck reservation and
                    // returns its gold, acting as a toggle.
                    if (actions.card_click != null && actions.card_click.GetComponent<Card>().bean.id == cardScript.bean.id)
                    {
                        SendBackOrderInCards();
                        if (actions.stone_gold != null)
                        {
                            sendBackStone(actions.stone_gold);
                        }
                    }
                    else
                    {
                        if (actions.card_click != null)
                        {
                            Card card = actions.card_click.GetComponent<Card>();
                            if (card.state == CardState.IsOrder)
                            {
                                SendBackOrderCard();
                            }
                            else if (card.state == CardState.IsShowing)
                            {
                                sendBackCard();
                            }
                            else
                            {
                                SendBackOrderInCards();
                            }

                            if (actions.stone_gold != null)
                            {
                                sendBackStone(actions.stone_gold);
                            }
                        }

                        if (forbidClick)
                        {
                            return;
                        }

                        forbidClick = true;

                        Tweener openSeq = OpenChooseBox(me);
                        if (openSeq != null)
                        {
                            openSeq.onComplete = () =>
                            {
                                forbidClick = false;
                                actions.isWanted = true;
                                // PlayerOrderInCards reserves by level, not by the tapped card, so
                                // only cardScript.bean.level is passed on.
                                PlayerOrderInCards(me, cardScript.bean.level).onComplete = () =>
                                {
                                    ShowSubmitBtn();
                                };
                                if (goldStones.Count > 0)
                                {
                                    playerChooseStone(me, 20);
                                }
                            };
                        }
                        else
                        {
                            forbidClick = false;
                            actions.isWanted = true;
                            PlayerOrderInCards(me, cardScript.bean.level).onComplete = () =>
                            {
                                ShowSubmitBtn();
                            };
                            if (goldStones.Count > 0)
                            {
                                playerChooseStone(me, 20);
                            }
                        }



                    }
                }
            }

        }


        /// <summary>
        /// 点击删除按钮，将选中的筹码放回原处
        /// </summary>
        private void clickDeleteStone(DeleteStone deleteStoneScript)
        {
            // 引导模式下不处理
            if (GameRuleSetting.instance().mode == GameMode.Guide)
            {
                // Guide mode ignores delete buttons; in other modes the button's stone goes back
                // through sendBackStone, which also re-numbers the remaining picks.
                return;
            }
            // 播放音效
            audioPlayer.playSound(audioPlayer.sounds[5]);

            // 获取选择的碎片
            GameObject stone_back = deleteStoneScript.stone;
            // 将其退回到原来的地方
            sendBackStone(stone_back);
        }
        #endregion
	}
}
