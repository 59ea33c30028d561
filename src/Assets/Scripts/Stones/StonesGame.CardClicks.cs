/*
 * Handles the local player's input during a Stones turn: clicks on cards in three kinds of places,
 * clicks on stone boxes while giving stones back, and the submit and cancel buttons. All selection
 * state sits in the local player's UserActionBean: card_click, index_click, position_click,
 * stones_click, stones_pull, stone_gold and isWanted. clickCard returns any card already held,
 * along with its gold stone, before it takes a new one. It then uses forbidClick to hold off
 * further selections until OpenChooseBox's tween ends, moves the card, and shows the submit button
 * when that move finishes. submitChoose either reports the stones given back or hands the choice
 * to playerChoosed. CancelChoose undoes every pending card and stone. JudgeHaveStones and
 * JudgeStone decide whether one more stone may be picked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

namespace Stones
{
    public partial class StonesGame : AlvaraGameControl
    {
        /// <summary>
        /// Click callback wired into Card.clickCallBack here and in SendBackOrderInCards. It
        /// branches on the clicked card's state: IsOrder, IsShowing, or anything else, which is
        /// treated as the top of a level pile and drawn through PlayerOrderInCards. In every branch
        /// a second click on the held card (same bean id) returns it. A click on a different card
        /// first returns the held one by the path that matches its own state.
        /// </summary>
        private void clickCard(Card cardScript)
        {
            // History mode is replay only, so clicks are dropped before any state is touched.
            if (GameRuleSetting.instance().mode == GameMode.History)
            {
                return;
            }
            UserActionBean actionBean = null;
            // In Guide mode only scripted clicks get through, and only while no card is held. On
            // page 2 these are card index 8 at step 0 and card index 9 at step 2. On page 3 they
            // are index 4 at step 0 and index 9 at step 3. For example, page 3, step 3, clicking
            // index 9 advances the guide and then falls through to normal handling. Every other
            // page, step or card returns here.
            if (GameRuleSetting.instance().mode == GameMode.Guide)
            {
                actionBean = me.GetComponent<Player>().actionBean;
                if (guidePageIndex == 2)
                {
                    if ((guidePageStep == 0 || guidePageStep == 2))
                    {
                        if ((guidePageStep == 0 && cardScript.index == 8 && actionBean.card_click == null) ||
                            (guidePageStep == 2 && cardScript.index == 9 && actionBean.card_click == null))
                        {
                            StartNextGuideStep();
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                else if (guidePageIndex == 3)
                {
                    if ((guidePageStep == 0 || guidePageStep == 3))
                    {
                        if ((guidePageStep == 0 && cardScript.index == 4 && actionBean.card_click == null) ||
                            (guidePageStep == 3 && cardScript.index == 9 && actionBean.card_click == null))
                        {
                            StartNextGuideStep();
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
            // Guide clicks that passed the checks above must still meet this PlayerTurn check. The
            // guide step has already advanced by this point.
            if (state != GameState.PlayerTurn)
            {
                return;
            } 
            // Fetched again because actionBean is only set above in Guide mode.
            actionBean = me.GetComponent<Player>().actionBean;
            // A card in IsOrder state is handled only when judgeCard accepts it for the local
            // player. Otherwise the click does nothing.
            if (cardScript.state == CardState.IsOrder)
            {
                if (judgeCard(me, cardScript.bean))
                {
                    // Stones picked this turn are returned before a card is chosen, so stones and
                    // a card are never pending together.
                    if (actionBean.stones_click.Count > 0)
                    {
                        // The count is captured first and index 0 is used on each pass. The loop
                        // therefore relies on each sendBackStone call taking that stone out of
                        // stones_click, which makes the list shrink as it runs.
                        int iStoneDeleNums = actionBean.stones_click.Count;
                        for (int i = 0; i < iStoneDeleNums; i++)
                        {
                            sendBackStone(actionBean.stones_click[0]);
                        }
                    }
                    // A second click on the held card acts as a toggle: the card goes back and
                    // nothing new is chosen.
                    if (actionBean.card_click != null && actionBean.card_click.GetComponent<Card>().bean.id == cardScript.bean.id)
                    {
                        SendBackOrderCard();
                    }
                    else
                    {
                        // The previously held card is returned by the method that matches its
                        // state, and any gold stone taken with it is returned too.
                        if (actionBean.card_click != null)
                        {
                            Card last_click_card = actionBean.card_click.GetComponent<Card>();
                            if (last_click_card.state == CardState.IsOrder)
                            {
                                SendBackOrderCard();
                            }
                            else if (last_click_card.state == CardState.IsShowing)
                            {
                                sendBackCard();
                            }
                            else
                            {
                                SendBackOrderInCards();
                            }
                            if (actionBean.stone_gold != null)
                            {
                                sendBackStone(actionBean.stone_gold);
                            }
                        }
                        // Checked only after the old card was sent back. A click that arrives
                        // while the choose box is still opening returns the held card but takes no
                        // new one.
                        if (forbidClick)
                        {
                            return;
                        }
                        forbidClick = true;
                        // A null tween is handled as "no opening animation", and the card is
                        // chosen at once. In both paths forbidClick is cleared before
                        // ChooseOrderCard runs.
                        Tweener openTween = OpenChooseBox(me);
                        if (openTween != null)
                        {
                            openTween.onComplete = delegate ()
                            {
                                forbidClick = false;
                                // The submit button appears only after the card's move tween
                                // completes.
                                ChooseOrderCard(me, cardScript.gameObject).onComplete = delegate ()
                                {
                                    ShowSubmitBtn();
                                };
                            };
                        }
                        else
                        {
                            forbidClick = false;
                            ChooseOrderCard(me, cardScript.gameObject).onComplete = delegate ()
                            {
                                ShowSubmitBtn();
                            };
                        }

                    }
                }
            }
            else if (cardScript.state == CardState.IsShowing)
            {
                // A showing card is accepted if judgeCard passes, or if the player holds fewer
                // than 3 wanteds. In the second case the card is taken as a wanted card further
                // down.
                Player player = me.GetComponent<Player>();
                if (judgeCard(me, cardScript.bean) || player.bean.wanteds.Count < 3)
                {
                    if (actionBean.stones_click.Count > 0)
                    {
                        int iStoneDeleNums = actionBean.stones_click.Count;
                        for (int i = 0; i < iStoneDeleNums; i++)
                        {
                            sendBackStone(actionBean.stones_click[0]);
                        }
                    }
                    // Toggle case: the card goes back to its showing slot, and any gold stone
                    // taken with it is returned as well.
                    if (actionBean.card_click != null && actionBean.card_click.GetComponent<Card>().bean.id == cardScript.bean.id)
                    {
                        sendBackCard();
                        if (actionBean.stone_gold != null)
                        {
                            sendBackStone(actionBean.stone_gold);
                        }
                    }
                    else
                    {
                        if (actionBean.card_click != null)
                        {
                            Card last_click_card = actionBean.card_click.GetComponent<Card>();
                            if (last_click_card.state == CardState.IsOrder)
                            {
                                SendBackOrderCard();
                            }
                            else if (last_click_card.state == CardState.IsShowing)
                            {
                                sendBackCard();
                            }
                            else
                            {
                                SendBackOrderInCards();
                            }
                            if (actionBean.stone_gold != null)
                            {
                                sendBackStone(actionBean.stone_gold);
                            }
                        }
                        if (forbidClick)
                        {
                            return;
                        }
                        forbidClick = true;
                        Tweener openTween = OpenChooseBox(me);
                        if (openTween != null)
                        {
                            openTween.onComplete = delegate ()
                            {
                                forbidClick = false;
                                // The card is picked by its index among the showing cards.
                                // ShowSubmitBtn runs once the move tween is done.
                                playerChooseCard(me, cardScript.index).onComplete = delegate ()
                                {
                                    ShowSubmitBtn();
                                };
                                // judgeCard is checked again inside the callback. If it rejects
                                // the card, the card can only have passed because of the wanteds
                                // rule, so isWanted is set. One gold stone (box 20) is also taken,
                                // if any remain in goldStones.
                                if (!judgeCard(me, cardScript.bean))
                                {
                                    actionBean.isWanted = true;
                                    if (goldStones.Count > 0)
                                    {
                                        playerChooseStone(me, 20); //拿金色
                                    }
                                }
                            };
                        }
                        else
                        {
                            forbidClick = false;
                            playerChooseCard(me, cardScript.index).onComplete = delegate ()
                            {
                                ShowSubmitBtn();
                            };
                            if (!judgeCard(me, cardScript.bean))
                            {
                                actionBean.isWanted = true;
                                if (goldStones.Count > 0)
                                {
                                    playerChooseStone(me, 20); //拿金色
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Pile click while a card from the same state and level but with a different id is
                // already held: the click is ignored and the held card stays.
                if (actionBean.card_click != null )
                {
                    Card last_click_card = actionBean.card_click.GetComponent<Card>();
                    if (last_click_card.state == cardScript.state && last_click_card.bean.level == cardScript.bean.level
                        && actionBean.card_click.GetComponent<Card>().bean.id != cardScript.bean.id)
                    {
                        return;
                    }
                }
                Player player = me.GetComponent<Player>();
                // Drawing from a pile is only allowed while the player holds fewer than 3 wanteds.
                // Every draw sets isWanted.
                if (player.bean.wanteds.Count < 3)
                {
                    if (actionBean.stones_click.Count > 0)
                    {
                        int iStoneDeleNums = actionBean.stones_click.Count;
                        for (int i = 0; i < iStoneDeleNums; i++)
                        {
                            sendBackStone(actionBean.stones_click[0]);
                        }
                    }
                    // Toggle case: the drawn card goes back on top of its pile, and its gold stone
                    // is returned.
                    if (actionBean.card_click != null && actionBean.card_click.GetComponent<Card>().bean.id == cardScript.bean.id)
                    {
                        SendBackOrderInCards();
                        if (actionBean.stone_gold != null)
                        {
                            sendBackStone(actionBean.stone_gold);
                        }
                    }
                    else
                    {
                        if (actionBean.card_click != null)
                        {
                            Card last_click_card = actionBean.card_click.GetComponent<Card>();
                            if (last_click_card.state == CardState.IsOrder)
                            {
                                SendBackOrderCard();
                            }
                            else if (last_click_card.state == CardState.IsShowing)
                            {
                                sendBackCard();
                            }
                            else
                            {
                                SendBackOrderInCards();
                            }
                            if (actionBean.stone_gold != null)
                            {
                                sendBackStone(actionBean.stone_gold);
                            }
                        }
                        if (forbidClick)
                        {
                            return;
                        }
                        forbidClick = true;
                        Tweener openTween = OpenChooseBox(me);
                        if (openTween != null)
                        {
                            openTween.onComplete = delegate ()
                            {
                                forbidClick = false;
                                // isWanted is set before PlayerOrderInCards, and the gold stone is
                                // taken next to the draw, just as in the showing-card wanted path.
                                actionBean.isWanted = true;
                                PlayerOrderInCards(me, cardScript.bean.level).onComplete = delegate ()
                                {
                                    ShowSubmitBtn();
                                };
                                if (goldStones.Count > 0)
                                {
                                    playerChooseStone(me, 20);//拿金色
                                }
                            };
                        }
                        else
                        {
                            forbidClick = false;
                            actionBean.isWanted = true;
                            PlayerOrderInCards(me, cardScript.bean.level).onComplete = delegate ()
                            {
                                ShowSubmitBtn();
                            };
                            if (goldStones.Count > 0)
                            {
                                playerChooseStone(me, 20);//拿金色
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moving the button to the last sibling draws it above the other UI children.
        /// AnimationTime serves as both the shake duration and the shake strength on each axis.
        /// </summary>
        private void ShowSubmitBtn()
        {
            btn_submit.transform.SetAsLastSibling();
            btn_submit.SetActive(true);
            btn_submit.transform.DOShakeScale(AnimationTime, new Vector3(AnimationTime, AnimationTime, AnimationTime));
        }

        /// <summary>
        /// Pops the top card (the last list element) from the pile for theLevel: 3 or 2, with any
        /// other value meaning level 1. It replaces that card with a new "card" prefab in the
        /// player's panel and records it as the current selection. Returns null when the pile is
        /// empty, and leaves actionBean untouched in that case. Otherwise it returns a Sequence
        /// that turns the card face-on and then moves it to the panel's slot.
        /// </summary>
        private Sequence PlayerOrderInCards(GameObject thePlayer, int theLevel)
        {
            UserActionBean actionBean = thePlayer.GetComponent<Player>().actionBean;
            GameObject topCard = null;
            GameObject nextCard = null;
            if (theLevel == 3)
            {
                if (level3Cards.Count > 0)
                {
                    topCard = level3Cards[level3Cards.Count - 1];
                    level3Cards.RemoveAt(level3Cards.Count - 1);
                    if (level3Cards.Count > 0)
                    {
                        nextCard = level3Cards[level3Cards.Count - 1];
                    }
                }
            }
            else if (theLevel == 2)
            {
                if (level2Cards.Count > 0)
                {
                    topCard = level2Cards[level2Cards.Count - 1];
                    level2Cards.RemoveAt(level2Cards.Count - 1);
                    if (level2Cards.Count > 0)
                    {
                        nextCard = level2Cards[level2Cards.Count - 1];
                    }
                }
            }
            else
            {
                if (level1Cards.Count > 0)
                {
                    topCard = level1Cards[level1Cards.Count - 1];
                    level1Cards.RemoveAt(level1Cards.Count - 1);
                    if (level1Cards.Count > 0)
                    {
                        nextCard = level1Cards[level1Cards.Count - 1];
                    }
                }
            }
            if (topCard == null)
            {
                return null;
            }
            // Cards in a pile are laid out so that the top card sits 4 units left and 4 units up
            // from the rest, as set in SendBackOrderInCards. The new top card is shifted by (+4,
            // -4) back into line. For example, a card at (10, 20) moves to (14, 16).
            if (nextCard != null)
            {
                Vector3 newNextCardPos = nextCard.transform.localPosition;
                newNextCardPos.x += 4;
                newNextCardPos.y -= 4;
                nextCard.transform.localPosition = newNextCardPos;
            }
            // The pile's GameObject is not reused. A fresh "card" prefab gets the same bean and a
            // background sprite for its level, and the pile object is destroyed once its position
            // has been copied.
            GameObject order_card = GameObject.Instantiate(Resources.Load("Prefabs/Stones/card") as GameObject);
            Card topCardScript = topCard.GetComponent<Card>();
            CardBean bean = topCardScript.bean;
            Image image = order_card.GetComponent<Image>();
            switch (bean.level)
            {
                case 3:
                    image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_cards3").GetComponent<SpriteRenderer>().sprite;
                    break;
                case 2:
                    image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_cards2").GetComponent<SpriteRenderer>().sprite;
                    break;
                case 1:
                    image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_cards1").GetComponent<SpriteRenderer>().sprite;
                    break;
            }
            Card orderCard = order_card.GetComponent<Card>();
            orderCard.bean = bean;
            // Fixed index 100 is what index_click records for a drawn card.
            orderCard.index = 100;
            orderCard.clickCallBack = clickCard;
            // The card starts turned -80 degrees about the y axis. rotateTween then turns it back
            // to 0 during the Sequence.
            order_card.transform.Rotate(new Vector3(0, -80, 0));
            // Child 1 of the player object is the panel the card goes into. Its child 0 is the
            // world position the card moves to.
            Transform order_cardPanel = thePlayer.transform.GetChild(1);
            Transform orderPos = order_cardPanel.GetChild(0);
            order_card.transform.SetParent(order_cardPanel, false);
            // The panel-local position is taken from the pile card's world position, so the new
            // card first appears exactly where the top of the pile was.
            order_card.transform.localPosition = order_cardPanel.InverseTransformPoint(topCard.transform.position);
            order_card.transform.SetAsLastSibling();
            GameObject.Destroy(topCard);
            actionBean.index_click = orderCard.index;
            actionBean.card_click = order_card;
            // The starting world position is stored so SendBackOrderInCards can move the card back
            // to the pile.
            actionBean.position_click = actionBean.card_click.transform.position;
            AlvaraAudioPlayer cardAudio = actionBean.card_click.GetComponent<AlvaraAudioPlayer>();
            cardAudio.playSound(cardAudio.sounds[0]);
            Sequence openTween = DOTween.Sequence();
            Tweener rotateTween = order_card.transform.DORotate(new Vector3(0, 0, 0), AnimationTime);
            rotateTween.onComplete = delegate {
                // Scale is applied only after the turn finishes. These are the same values
                // ChooseOrderCard uses for a card in the player's panel.
                actionBean.card_click.transform.localScale = new Vector3(0.8857143f,0.8888889f,1f);
            };
            openTween.Append(rotateTween);
            actionBean.card_click.transform.DOMove(orderPos.position, AnimationTime);
            // The returned Sequence plays the rotation and then the move. Callers attach
            // ShowSubmitBtn to its onComplete.
            return openTween.Append(actionBean.card_click.transform.DOMove(orderPos.position, AnimationTime));
        }

        /// <summary>
        /// Undoes PlayerOrderInCards for the local player and needs card_click to be non-null. The
        /// held card moves back to position_click and turns edge-on again. When that finishes, a
        /// new "cards" prefab with the same bean is pushed onto its level pile, the old top card is
        /// shifted, and the held object is destroyed. Selection state is cleared at once, not when
        /// the tween ends.
        /// </summary>
        private Sequence SendBackOrderInCards()
        {
            btn_submit.SetActive(false);
            UserActionBean actionBean = me.GetComponent<Player>().actionBean;
            AlvaraAudioPlayer cardAudio = actionBean.card_click.GetComponent<AlvaraAudioPlayer>();
            cardAudio.playSound(cardAudio.sounds[1]);
            actionBean.card_click.transform.localScale = new Vector3(1f,1f,1f) ;
            // The card is reparented while keeping its world position, so the return tween starts
            // from where the card is on screen.
            actionBean.card_click.transform.SetParent(showCardsLayer.transform, true);
            actionBean.card_click.transform.localPosition = showCardsLayer.transform.InverseTransformPoint(actionBean.card_click.transform.position);
            Sequence backTween = DOTween.Sequence();
            backTween.Append(actionBean.card_click.transform.DOMove(actionBean.position_click, AnimationTime_openChooseBox));
            backTween.Append(actionBean.card_click.transform.DORotate(new Vector3(0, -80, 0), AnimationTime_openChooseBox));
            // Captured in a local because card_click is set to null before the tween completes,
            // and the callback still needs the object.
            GameObject gHold = actionBean.card_click;
            backTween.onComplete = delegate ()
            {
                Card sc_card = gHold.GetComponent<Card>();
                GameObject show_card = GameObject.Instantiate(Resources.Load("Prefabs/Stones/cards") as GameObject);
                Image image = show_card.GetComponent<Image>();
                Card card = show_card.GetComponent<Card>();
                card.bean = sc_card.bean;
                card.clickCallBack = clickCard;
                card.longTapCallBack = longTapCard;
                GameObject lastCard = null;
                if (card.bean.level == 3)
                {
                    if (level3Cards.Count > 0)
                    {
                        lastCard = level3Cards[level3Cards.Count - 1];
                    }
                    image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/cards3").GetComponent<SpriteRenderer>().sprite;
                    // The pile anchors are children 12, 13 and 14 of cardGroup, for levels 3, 2
                    // and 1. The new top card is placed at anchor.x - 34 + count + 4 and anchor.y
                    // + 9 - 4. With an anchor at (0, 0) and 5 cards already in the pile, that
                    // gives (-25, 5).
                    Transform level3Zero = cardGroup.transform.GetChild(12);
                    Vector3 pos = level3Zero.transform.localPosition;
                    pos.x -= 34;
                    pos.x += level3Cards.Count;
                    pos.y += 9;
                    pos.x += 4;
                    pos.y -= 4;
                    show_card.transform.SetParent(showCardsLayer.transform, false);
                    show_card.transform.localPosition = pos;
                    level3Cards.Add(show_card);
                }
                else if (card.bean.level == 2)
                {
                    if (level2Cards.Count > 0)
                    {
                        lastCard = level2Cards[level2Cards.Count - 1];
                    }
                    image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/cards2").GetComponent<SpriteRenderer>().sprite;
                    Transform level2Zero = cardGroup.transform.GetChild(13);
                    Vector3 pos = level2Zero.transform.localPosition;
                    pos.x -= 34;
                    pos.x += level2Cards.Count;
                    pos.y += 9;
                    pos.x += 4;
                    pos.y -= 4;
                    show_card.transform.SetParent(showCardsLayer.transform, false);
                    show_card.transform.localPosition = pos;
                    level2Cards.Add(show_card);
                }
                else
                {
                    if (level1Cards.Count > 0)
                    {
                        lastCard = level1Cards[level1Cards.Count - 1];
                    }
                    image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/cards1").GetComponent<SpriteRenderer>().sprite;
                    Transform level1Zero = cardGroup.transform.GetChild(14);
                    Vector3 pos = level1Zero.transform.localPosition;
                    pos.x -= 34;
                    pos.x += level1Cards.Count;
                    pos.y += 9;
                    pos.x += 4;
                    pos.y -= 4;
                    show_card.transform.SetParent(showCardsLayer.transform, false);
                    show_card.transform.localPosition = pos;
                    level1Cards.Add(show_card);
                }

                // The previous top card is moved by (-4, +4), the reverse of the shift in
                // PlayerOrderInCards, so it lines up with the cards beneath it again.
                if (lastCard != null)
                {
                    Vector3 newLastCardPos = lastCard.transform.localPosition;
                    newLastCardPos.x -= 4;
                    newLastCardPos.y += 4;
                    lastCard.transform.localPosition = newLastCardPos;
                }

                Destroy(gHold);
            };
            // isWanted is cleared because the drawn card is no longer held.
            if (actionBean.isWanted)
            {
                actionBean.isWanted = false;
            }
            // The choose box is closed and the selection cleared right away. A later click can
            // then choose again while the return animation is still playing.
            CloseChooseBox(me);
            actionBean.card_click = null;
            actionBean.index_click = -1;
            return backTween;
        }

        /// <summary>
        /// Handles a stone-box click while the player is giving back stones (PullStones). It works
        /// only while the player holds more than 10 stones. Box indices 15 to 20 map to white,
        /// blue, green, red, brown and gold, and a click on a color the player has none of is
        /// ignored. Indices outside 15 to 20 skip the color check.
        /// </summary>
        private void clickStoneBox(int theIndex)
        {
            if (GameRuleSetting.instance().mode == GameMode.History)
            {
                return;
            }
            if (state == GameState.PullStones)
            {
                Player player = me.GetComponent<Player>();
                UserActionBean actionBean = player.actionBean;
                if (player.bean.stones.allStoneNum() > 10)
                {
                    switch (theIndex)
                    {
                        case 15:
                            if (player.bean.stones.white == 0)
                            {
                                return;
                            }
                            break;
                        case 16:
                            if (player.bean.stones.blue == 0)
                            {
                                return;
                            }
                            break;
                        case 17:
                            if (player.bean.stones.green == 0)
                            {
                                return;
                            }
                            break;
                        case 18:
                            if (player.bean.stones.red == 0)
                            {
                                return;
                            }
                            break;
                        case 19:
                            if (player.bean.stones.brown == 0)
                            {
                                return;
                            }
                            break;
                        case 20:
                            if (player.bean.stones.gold == 0)
                            {
                                return;
                            }
                            break;
                    }

                    // Each stone paid is tracked in stones_pull, so submitChoose can report it and
                    // CancelChoose can undo it.
                    GameObject stone = PayStone(me, theIndex);
                    actionBean.stones_pull.Add(stone);
                    showBackStoneArrow();
                    // The submit button appears as soon as the total drops to exactly 10. For
                    // example, with 12 stones two clicks reach 10, and further clicks are blocked
                    // by the more-than-10 check.
                    if (player.bean.stones.allStoneNum() == 10)
                    {
                        btn_submit.transform.SetAsLastSibling();
                        btn_submit.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// Online report of the stones given back. It switches state to Wait so no more input is
        /// taken, then counts stones_pull by box index. The counts go to the room as a
        /// MessageType_POST_PICKCARD message with action 6. The ChooseResult body is serialized on
        /// its own, so it travels as a JSON string inside the outer JSON.
        /// </summary>
        private void PostPullStones()
        {
            UserActionBean actionBean = me.GetComponent<Player>().actionBean;
            state = GameState.Wait;
            int iWhiteStoneNum = 0;
            int iBlueStoneNum = 0;
            int iGreenStoneNum = 0;
            int iRedStoneNum = 0;
            int iBrownStoneNum = 0;
            int iGoldStoneNum = 0;
            foreach (GameObject stone in actionBean.stones_pull)
            {
                Stone sStone = stone.GetComponent<Stone>();
                switch (sStone.index)
                {
                    case 15:
                        iWhiteStoneNum++;
                        break;
                    case 16:
                        iBlueStoneNum++;
                        break;
                    case 17:
                        iGreenStoneNum++;
                        break;
                    case 18:
                        iRedStoneNum++;
                        break;
                    case 19:
                        iBrownStoneNum++;
                        break;
                    case 20:
                        iGoldStoneNum++;
                        break;
                }
            }

            Dictionary<string, object> param = new Dictionary<string, object>()
            {
                {"code", (int)ReceiveMessageType.MessageType_POST_PICKCARD}
                ,{"fromserver", false},
                {
                    "body", JsonMapper.ToJson(new ChooseResult
                  {
                      action = 6,
                      userid = NetManager.Instance().userData.userid,
                      white = iWhiteStoneNum,
                      blue = iBlueStoneNum,
                      green = iGreenStoneNum,
                      red = iRedStoneNum,
                      brown = iBrownStoneNum,
                      gold = iGoldStoneNum
                  }
                )
                }

            };
            NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(param));
        }

        /// <summary>
        /// Returns a showing card to its slot and needs card_click to be non-null. The card is
        /// written back into showCards at index_click before index_click is reset to -1. It tweens
        /// back to position_click at full scale, then the choose box closes and the selection is
        /// cleared.
        /// </summary>
        private Tweener sendBackCard()
        {
            UserActionBean actionBean = me.GetComponent<Player>().actionBean;
            showCards[actionBean.index_click] = actionBean.card_click;
            btn_submit.SetActive(false);
            AlvaraAudioPlayer cardAudio = actionBean.card_click.GetComponent<AlvaraAudioPlayer>();
            cardAudio.playSound(cardAudio.sounds[1]);
            actionBean.card_click.transform.localScale = new Vector3(1f, 1f, 1f);
            // The card is reparented while keeping its world position, and its local position is
            // derived from that, so it does not jump before the tween.
            actionBean.card_click.transform.SetParent(showCardsLayer.transform, true);
            actionBean.card_click.transform.localPosition = showCardsLayer.transform.InverseTransformPoint(actionBean.card_click.transform.position);
            Tweener backTween = actionBean.card_click.transform.DOMove(actionBean.position_click, AnimationTime);
            if (actionBean.isWanted)
            {
                actionBean.isWanted = false;
            }
            CloseChooseBox(me);
            actionBean.card_click = null;
            actionBean.index_click = -1;
            return backTween;
        }

        /// <summary>
        /// Marks an existing card as the selection and moves it into thePlayer's panel. The world
        /// position it starts from is kept in position_click for the later return. It is scaled for
        /// the panel and tweened to child 0 of the panel. For the local player the local position
        /// is recomputed from the world position so the card stays put on screen. Callers attach
        /// ShowSubmitBtn to the returned tween.
        /// </summary>
        private Tweener ChooseOrderCard(GameObject thePlayer, GameObject orderCard)
        {
            UserActionBean actionBean = thePlayer.GetComponent<Player>().actionBean;
            Card card = orderCard.GetComponent<Card>();
            actionBean.index_click = card.index;
            actionBean.card_click = orderCard;
            actionBean.position_click = actionBean.card_click.transform.position;
            actionBean.card_click.transform.localScale = new Vector3(0.8857143f, 0.8888889f, 1f);
            AlvaraAudioPlayer cardAudio = actionBean.card_click.GetComponent<AlvaraAudioPlayer>();
            cardAudio.playSound(cardAudio.sounds[0]);
            Transform order_cardPanel = thePlayer.transform.GetChild(1);
            Transform orderPos = order_cardPanel.GetChild(0);
            actionBean.card_click.transform.SetParent(order_cardPanel, true);
            if (me == thePlayer)
            {
                actionBean.card_click.transform.localPosition = order_cardPanel.InverseTransformPoint(actionBean.card_click.transform.position);
            }
            else
            {
                actionBean.card_click.transform.localPosition = actionBean.card_click.transform.localPosition;
            }
            // Last sibling, so the chosen card draws above everything else in the panel.
            actionBean.card_click.transform.SetAsLastSibling();
            return actionBean.card_click.transform.DOMove(orderPos.position, AnimationTime);
        }

        /// <summary>
        /// Returns a card chosen through ChooseOrderCard to playersLayer, at a smaller scale, and
        /// tweens it to position_click. It needs card_click to be non-null. It closes the choose
        /// box and clears card_click and index_click. Unlike the other return paths, it leaves
        /// isWanted unchanged.
        /// </summary>
        private Tweener SendBackOrderCard()
        {
            btn_submit.SetActive(false);
            UserActionBean actionBean = me.GetComponent<Player>().actionBean;
            AlvaraAudioPlayer cardAudio = actionBean.card_click.GetComponent<AlvaraAudioPlayer>();
            cardAudio.playSound(cardAudio.sounds[1]);
            actionBean.card_click.transform.localScale = new Vector3(0.55714285f, 0.5555556f, 1f);
            actionBean.card_click.transform.SetParent(playersLayer.transform, false);
            actionBean.card_click.transform.localPosition = playersLayer.transform.InverseTransformPoint(actionBean.card_click.transform.position);
            Tweener backTween = actionBean.card_click.transform.DOMove(actionBean.position_click, AnimationTime);
            CloseChooseBox(me);
            actionBean.card_click = null;
            actionBean.index_click = -1;
            return backTween;
        }

        /// <summary>
        /// Submit handler. In Guide mode it first advances the guide. While giving back stones,
        /// single-player moves on with nextTurn, online sends the counts, and guide does nothing.
        /// In every other state the held selection goes to playerChoosed. Sound 3 is played in
        /// every case.
        /// </summary>
        public void submitChoose()
        {
            if (GameRuleSetting.instance().mode == GameMode.Guide)
            {
                StartNextGuideStep();
            }
            btn_submit.SetActive(false);
            if (state == GameState.PullStones)
            {
                if (GameRuleSetting.instance().mode == GameMode.Single)
                {
                    nextTurn();
                }
                else if (GameRuleSetting.instance().mode == GameMode.Online)
                {
                    PostPullStones();
                }
                else if (GameRuleSetting.instance().mode == GameMode.Guide)
                {

                }
                UserActionBean actionBean = me.GetComponent<Player>().actionBean;
                // The list is cleared only after PostPullStones has read it to build the counts.
                // Clearing it first would send all zeros.
                actionBean.stones_pull.RemoveRange(0, actionBean.stones_pull.Count);
            }
            else
            {
                playerChoosed(me);
            }
            audioPlayer.playSound(audioPlayer.sounds[3]);
        }

        /// <summary>
        /// Undo for the whole pending selection, disabled in Guide mode so the script cannot be
        /// broken. It returns the held card with its gold stone, then the picked stones. Last, it
        /// gives every stone paid during PullStones back to the player and removes it from its
        /// color pool. showBackStoneArrow runs whether or not anything was pending.
        /// </summary>
        public void CancelChoose()
        {
            if (GameRuleSetting.instance().mode == GameMode.Guide)
            {
                return;
            }
            btn_submit.SetActive(false);
            UserActionBean actionBean = me.GetComponent<Player>().actionBean;
            if (actionBean.card_click != null)
            {
                Card last_click_card = actionBean.card_click.GetComponent<Card>();
                if (last_click_card.state == CardState.IsOrder)
                {
                    SendBackOrderCard();
                }
                else if (last_click_card.state == CardState.IsShowing)
                {
                    sendBackCard();
                }
                else
                {
                    SendBackOrderInCards();
                }
                if (actionBean.stone_gold != null)
                {
                    sendBackStone(actionBean.stone_gold);
                }
            }
            if (actionBean.stones_click.Count > 0)
            {
                int iStoneDeleNums = actionBean.stones_click.Count;
                for (int i = 0; i < iStoneDeleNums; i++)
                {
                    sendBackStone(actionBean.stones_click[0]);
                }
            }
            if (actionBean.stones_pull.Count > 0)
            {
                Player player = me.GetComponent<Player>();
                int iStoneDeleNums = actionBean.stones_pull.Count;
                for (int i = 0; i < iStoneDeleNums; i++)
                {
                    // Index 0 is taken and removed on each pass, so the loop runs exactly the
                    // captured count even though the list shrinks.
                    GameObject stone = actionBean.stones_pull[0];
                    actionBean.stones_pull.Remove(stone);
                    Stone st = stone.GetComponent<Stone>();
                    switch (st.index)
                    {
                        case 15:
                            player.bean.stones.white++;
                            whiteStones.Remove(stone);
                            break;
                        case 16:
                            player.bean.stones.blue++;
                            blueStones.Remove(stone);
                            break;
                        case 17:
                            player.bean.stones.green++;
                            greenStones.Remove(stone);
                            break;
                        case 18:
                            player.bean.stones.red++;
                            redStones.Remove(stone);
                            break;
                        case 19:
                            player.bean.stones.brown++;
                            brownStones.Remove(stone);
                            break;
                        case 20:
                            player.bean.stones.gold++;
                            goldStones.Remove(stone);
                            break;
                    }
                    // The paid stone objects are destroyed instead of being moved back. The
                    // player's counts and the six box labels are refreshed from the data below.
                    GameObject.Destroy(stone);
                }
                showStonesNum(15);
                showStonesNum(16);
                showStonesNum(17);
                showStonesNum(18);
                showStonesNum(19);
                showStonesNum(20);
                RefreshPlayerView(me);
                ShowSelfStonesNum(true);
            }
            showBackStoneArrow();
        }

        /// <summary>
        /// Reports whether the local player can still add a stone to stones_click. It returns false
        /// once 3 are picked, or once two picked stones share a color. Otherwise it returns true if
        /// any of the five colors, white to brown, has stones in its pool and JudgeStone accepts
        /// it. Gold (20) is never checked here. For example, with white and blue picked, white
        /// fails in JudgeStone, but green succeeds if greenStones is non-empty.
        /// </summary>
        private bool JudgeHaveStones()
        {
            UserActionBean actionBean = me.GetComponent<Player>().actionBean;
            if (actionBean.stones_click.Count == 3)
            {
                return false;
            }
            //三个颜色不同才可以拿取筹码
            foreach (GameObject stoneA in actionBean.stones_click)
            {
                foreach (GameObject stoneB in actionBean.stones_click)
                {
                    if (stoneA != stoneB && stoneA.GetComponent<Stone>().index == stoneB.GetComponent<Stone>().index)
                    {
                        return false;
                    }
                }
            }

            //能否继续选取筹码
            if (whiteStones.Count > 0 && JudgeStone(me, 15))
            {
                return true;
            }
            if (blueStones.Count > 0 && JudgeStone(me, 16))
            {
                return true;
            }
            if (greenStones.Count > 0 && JudgeStone(me, 17))
            {
                return true;
            }
            if (redStones.Count > 0 && JudgeStone(me, 18))
            {
                return true;
            }
            if (brownStones.Count > 0 && JudgeStone(me, 19))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Decides whether a stone of box theIndex may join stones_click. It returns false if a
        /// pair is already picked or 3 stones are picked. A second stone of a color already picked
        /// is allowed only when it is the sole pick and that color's list holds at least 3. For
        /// example, one red picked with 3 in redStones gives true, and with 2 it gives false.
        /// Indices outside 15 to 19 pass through to true.
        /// </summary>
        private bool JudgeStone(GameObject thePlayer, int theIndex)
        {
            UserActionBean actionBean = thePlayer.GetComponent<Player>().actionBean;
            foreach (GameObject stoneA in actionBean.stones_click)
            {
                foreach (GameObject stoneB in actionBean.stones_click)
                {
                    if (stoneA != stoneB && stoneA.GetComponent<Stone>().index == stoneB.GetComponent<Stone>().index)
                    {
                        return false;
                    }
                }
            }
            if (actionBean.stones_click.Count == 3)
            {
                return false;
            }
            switch (theIndex)
            {
                case 15:
                    foreach (GameObject stone in actionBean.stones_click)
                    {
                        Stone st = stone.GetComponent<Stone>();
                        if (st.index == theIndex)
                        {
                            if (actionBean.stones_click.Count > 1 || whiteStones.Count < 3)
                            {
                                return false;
                            }
                            // Leaving after the first match is enough. The duplicate check above
                            // guarantees at most one picked stone of this color at this point.
                            break;
                        }
                    }
                    break;
                case 16:
                    foreach (GameObject stone in actionBean.stones_click)
                    {
                        Stone st = stone.GetComponent<Stone>();
                        if (st.index == theIndex)
                        {
                            if (actionBean.stones_click.Count > 1 || blueStones.Count < 3)
                            {
                                return false;
                            }
                            break;
                        }
                    }
                    break;
                case 17:
                    foreach (GameObject stone in actionBean.stones_click)
                    {
                        Stone st = stone.GetComponent<Stone>();
                        if (st.index == theIndex)
                        {
                            if (actionBean.stones_click.Count > 1 || greenStones.Count < 3)
                            {
                                return false;
                            }
                            break;
                        }
                    }
                    break;
                case 18:
                    foreach (GameObject stone in actionBean.stones_click)
                    {
                        Stone st = stone.GetComponent<Stone>();
                        if (st.index == theIndex)
                        {
                            if (actionBean.stones_click.Count > 1 || redStones.Count < 3)
                            {
                                return false;
                            }
                            break;
                        }
                    }
                    break;
                case 19:
                    foreach (GameObject stone in actionBean.stones_click)
                    {
                        Stone st = stone.GetComponent<Stone>();
                        if (st.index == theIndex)
                        {
                            if (actionBean.stones_click.Count > 1 || brownStones.Count < 3)
                            {
                                return false;
                            }
                            break;
                        }
                    }
                    break;
            }
            return true;
        }
    }
}
