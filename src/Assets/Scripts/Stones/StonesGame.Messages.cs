/*
 * Turns server messages into board state and animations for a multiplayer gem-and-card table game,
 * and can rebuild the whole table from a sync snapshot. ReceiveAMessage reads a JSON envelope,
 * drops anything older than the last accepted timestamp, and dispatches on its code. The branches
 * update shared fields such as state, index_turn, timeNow, firstSeat, the card decks and the bank
 * stones, then usually call InvokeCompleteMessage with a delay. The deal and sync branches fill
 * the deck, stone and noble fields before calling the init builders, and SynPlayerData and
 * SynShowCards recreate reserved and face-up card objects from card beans. initGame has to run
 * first, since the branches index players, which it builds one per seat.
 */
using DG.Tweening;
using LitJson;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Stones {
    public partial class StonesGame : AlvaraGameControl {
        #region 接收到消息
        /// <summary>
        /// Entry point for one server message. Turn prompts (the PRO_ codes) decide whose turn it
        /// is and set the input state. POST_PICKCARD replays an action as tweens and calls
        /// InvokeCompleteMessage only inside the last tween's callback, so its delay counts from
        /// the end of the animation there. Most other branches call it directly with a fixed delay.
        /// </summary>
        public override void ReceiveAMessage(string message)
        {
            // The envelope is read with Unity's JsonUtility, while most bodies below are read with
            // LitJson's JsonMapper; the deal branch reads its body with JsonUtility too, so its
            // types must suit that serializer.
            ReceiveMessageBean bean = JsonUtility.FromJson<ReceiveMessageBean>(message);
            // Stale-message guard: only a strictly older timestamp is rejected, so a repeat with
            // the same timestamp is processed again. Example: after accepting 1000, a message
            // stamped 999 is dropped and one stamped 1000 goes through; each accepted message
            // moves timeStamp forward.
            if (bean.timestamp < timeStamp)
            {
                // A dropped message still reports completion, with zero delay, instead of
                // returning silently.
                InvokeCompleteMessage(0);
                return;
            }
            timeStamp = bean.timestamp;
            switch (bean.code)
            {
                //开始
                case ReceiveMessageType.MessageType_START:
                    // START only changes the state and shows a toast; the board is not built until
                    // DEALCARD arrives.
                    state = GameState.Start;
                    ShowToast("游戏开始！");
                    InvokeCompleteMessage(1f);
                    break;
                //开始发牌
                case ReceiveMessageType.MessageType_DEALCARD:
                    // isReady is what the turn and action branches below test; it is set here and
                    // in DATASYN, and until one of them arrives those branches skip their work and
                    // only complete.
                    isReady = true;
                    // The body carries the three card levels, the bank chip counts and the noble
                    // list; they are all stored in fields before the init builders, which take no
                    // arguments, are started.
                    GameData gameData = JsonUtility.FromJson<GameData>(bean.body);
                    cardBeans3 = gameData.cardList.levelThree;
                    cardBeans2 = gameData.cardList.levelTwo;
                    cardBeans1 = gameData.cardList.levelOne;
                    // A new StonesBean is built field by field from the chip counts, one per color
                    // plus gold.
                    stoneBeans = new StonesBean() { white = gameData.chips.white, blue = gameData.chips.blue, green = gameData.chips.green,
                    red = gameData.chips.red, brown = gameData.chips.brown, gold = gameData.chips.gold};
                    nobleBeans = gameData.nobleList;
                    // animated is set true before the builders run; DATASYN sets it false before
                    // calling the same builders directly.
                    animated = true;
                    audioPlayer.playSound(audioPlayer.sounds[0]);
                    initStoneCards();
                    // Table setup is staggered: cards now, then stones at 1.5 s, nobles at 2.2 s
                    // and face-up cards at 2.5 s through Unity's Invoke, which finds methods by
                    // name, so renaming any of these methods breaks the call without a compile
                    // error.
                    Invoke("initStones", 1.5f);
                    Invoke("initShowNobles", 2.2f);
                    Invoke("initShowCards", 2.5f);
                    // Completion is reported at 3 s, after the last delayed step has started.
                    InvokeCompleteMessage(3f);
                    break;
                //轮到谁拿卡了
                case ReceiveMessageType.MessageType_PRO_PICKCARD:
                    // Turn prompts that arrive before the deal or a sync are ignored but still
                    // completed.
                    if (!isReady)
                    {
                        InvokeCompleteMessage(0f);
                        return;
                    }
                    // The body is a player record: userid finds the avatar to highlight and
                    // seatnum becomes the turn index.
                    PlayerBean theBean= JsonMapper.ToObject<PlayerBean>(bean.body);
                    // The matching avatar is moved to the end of its parent's children so it draws
                    // above the other avatars, then highlighted; the loop stops at the first
                    // match.
                    foreach (GameObject candidate in players)
                    {
                        Player script = candidate.GetComponent<Player>();
                        if (script.bean.userid == theBean.userid)
                        {
                            candidate.transform.SetAsLastSibling();
                            HighlightTurnPlayer(candidate);
                            break;
                        }
                    }
                    // The turn countdown restarts from the room's configured timeout on every new
                    // turn prompt.
                    timeNow = GameRuleSetting.instance().room.timeout;
                    // Seat numbers index players directly, because initGame filled players[i] from
                    // playersLayer child i; a seatnum outside 0 to players.Length-1 throws here.
                    index_turn = theBean.seatnum;
                    GameObject tip = players[index_turn];
                    // Each avatar's first child holds the countdown image, and img_turn is pointed
                    // at the one for the current turn.
                    GameObject timer = tip.transform.GetChild(0).gameObject;
                    img_turn = timer.GetComponent<Image>();
                    // -1 means no starting seat is recorded yet; the first turn prompt seen while
                    // it is -1 fixes firstSeat, which DATASYN can overwrite and uses in its
                    // final-round check.
                    if (firstSeat == -1) {
                        firstSeat = index_turn;
                    }
                    // Local player's turn. state becomes PlayerTurn only in Online or History
                    // mode; in any other mode it keeps its previous value. hasPost is cleared so
                    // the robot check in POST_PICKCARD starts this turn from not posted.
                    if (theBean.userid == NetManager.Instance().userData.userid) {
                        if (GameRuleSetting.instance().mode == GameMode.Online || GameRuleSetting.instance().mode == GameMode.History) {
                            state = GameState.PlayerTurn;
                        }
                        me.GetComponent<Player>().actionBean.hasPost = false;
                        ShowToast("该你选了!");
                        HandleCardHighlight(true);
                        audioPlayer.playSound(audioPlayer.sounds[1]);
                    } else {
                        state = GameState.Wait;
                        // Seats are zero-based, so seat 2 is announced as player 3.
                        ShowToast("等待" + (index_turn + 1) + "号玩家选!");
                        HandleCardHighlight(false);
                    }
                    // Both the local and the waiting path complete after 1 s.
                    InvokeCompleteMessage(1f);
                    break;
                //拿卡
                case ReceiveMessageType.MessageType_POST_PICKCARD:
                    if (!isReady)
                    {
                        InvokeCompleteMessage(0f);
                        return;
                    }
                    // Input is locked while an action replays; the next turn prompt sets the state
                    // again.
                    state = GameState.Wait;                   
                    // ChooseResult carries the acting userid, an action code, cardid, id, isrobot
                    // and per-color counts for white, blue, green, red, brown and gold, which each
                    // action below reads in its own way.
                    ChooseResult pickResult=JsonMapper.ToObject<ChooseResult>(bean.body);
                    int userId = pickResult.userid; //拿卡的userId
                    // Echo of the local user's own action in Online mode. A non-robot result
                    // completes at once with no replay. A robot result with hasPost set clears the
                    // flag, calls RecoverGame and returns right there; without hasPost it cancels
                    // the local pending choice and falls through to replay the action like anyone
                    // else's.
                    if (userId == NetManager.Instance().userData.userid&&GameRuleSetting.instance().mode==GameMode.Online)
                    {
                        UserActionBean actionBean = me.GetComponent<Player>().actionBean;
                        if (pickResult.isrobot)
                        {                                            
                            if (actionBean.hasPost) { //回复已拿卡
                                me.GetComponent<Player>().actionBean.hasPost = false;
                                NetManager.Instance().RecoverGame();
                                return;
                            }
                            else { 
                                CancelChoose();
                            }
                        }
                        else
                        {
                            InvokeCompleteMessage(0f);
                            return;
                        }
                        
                    }
                    // Finds the acting avatar by userid; when none matches, thePlayer stays null
                    // and the action switch below is skipped, so nothing is animated.
                    GameObject thePlayer = null;//拿卡的玩家
                    foreach (GameObject a in players)
                    {
                        Player script = a.GetComponent<Player>();
                        if (script.bean.userid == userId) {
                            thePlayer = a;
                            HighlightTurnPlayer(a);
                             break;
                        }
                    }
                    if (thePlayer)
                    {
                        UserActionBean actionBean = thePlayer.GetComponent<Player>().actionBean;
                        thePlayer.transform.SetAsLastSibling();
                        // Action codes, as the case comments give them: 1 take a deck card, 2 take
                        // stones, 3 reserve a deck card, 4 act on a card from the player's
                        // reserved list, 5 pick a noble, 6 return stones, 7 reserve a face-up
                        // card.
                        switch (pickResult.action)
                        {
                            //拿牌堆上的牌
                            case 1:
                                // Cases 1 to 4 and 7 share one shape: OpenChooseBox may return a
                                // tween, and if it does the rest of the action runs in its
                                // onComplete, otherwise straight away. Each action is therefore
                                // written twice, and both copies must be changed together.
                                Tweener tweener = OpenChooseBox(thePlayer);
                                if (tweener != null) {
                                    tweener.onComplete = () =>
                                    {
                                        // The card flies first, stones are placed once the card
                                        // tween ends, and completion follows half a second later.
                                        Tweener tweener2 = playerChooseCard(thePlayer, pickResult.cardid);//玩家选牌                     
                                        tweener2.onComplete = () =>
                                        {
                                            PlayerPlaceStone(thePlayer, pickResult.cardid);//玩家放石头
                                            InvokeCompleteMessage(0.5f);
                                        };
                                    };
                                }
                                else {
                                    Tweener tweener2 = playerChooseCard(thePlayer, pickResult.cardid);//玩家选牌                     
                                    tweener2.onComplete = () =>
                                    {
                                        PlayerPlaceStone(thePlayer, pickResult.cardid);//玩家放石头
                                        InvokeCompleteMessage(0.5f);
                                     };
                                }
                                
                                break;
                            //拿石头
                            case 2: 
                                // Taking stones opens the choose box the same way, with the stone
                                // sequence built either in its callback or at once.
                                Tweener stoneTweener = OpenChooseBox(thePlayer);
                                if (stoneTweener != null) {
                                    stoneTweener.onComplete = () =>
                                    {
                                        // Stones are queued as one tween per stone in a Sequence,
                                        // so they fly one after another in the fixed order white
                                        // (15), blue (16), green (17), red (18), brown (19).
                                        // Example: white 2 and red 1 give three tweens for 15, 15
                                        // and 18; gold is not taken by this action.
                                        Sequence s = DOTween.Sequence();
                                        //白
                                        int count = pickResult.white;
                                        for (int i = 0; i < count; i++)
                                        {
                                            Tweener t3 = playerChooseStone(thePlayer, 15);
                                            s.Append(t3);

                                        }

                                        //蓝
                                        count = pickResult.blue;
                                        for (int i = 0; i < count; i++)
                                        {
                                            Tweener t4 = playerChooseStone(thePlayer, 16);
                                            s.Append(t4);
                                        }
                                        //绿
                                        count = pickResult.green;
                                        for (int i = 0; i < count; i++)
                                        {
                                            Tweener t5 = playerChooseStone(thePlayer, 17);
                                            s.Append(t5);
                                        }
                                        //红
                                        count = pickResult.red;
                                        for (int i = 0; i < count; i++)
                                        {
                                            Tweener t6 = playerChooseStone(thePlayer, 18);
                                            s.Append(t6);
                                        }
                                        //棕
                                        count = pickResult.brown;
                                        for (int i = 0; i < count; i++)
                                        {
                                            Tweener t7 = playerChooseStone(thePlayer, 19);
                                            s.Append(t7);
                                        }
                                        // Runs after the whole sequence has played; the local
                                        // player then also gets showBackStoneArrow, as after
                                        // actions 3, 6 and 7.
                                        s.onComplete = () => {
                                            PlayerPlaceStone(thePlayer, pickResult.cardid);
                                            InvokeCompleteMessage(1f);
                                            if (thePlayer == me)
                                            {
                                                showBackStoneArrow();
                                            }
                                        };
                                    };
                                }
                                else {
                                    // Same sequence as in the callback above, built at once
                                    // because OpenChooseBox returned no tween.
                                    Sequence s = DOTween.Sequence();
                                    //白
                                    int count = pickResult.white;
                                    for (int i = 0; i < count; i++)
                                    {
                                        Tweener t3 = playerChooseStone(thePlayer, 15);
                                        s.Append(t3);

                                    }

                                    //蓝
                                    count = pickResult.blue;
                                    for (int i = 0; i < count; i++)
                                    {
                                        Tweener t4=playerChooseStone(thePlayer, 16);
                                        s.Append(t4);
                                    }
                                    //绿
                                    count = pickResult.green;
                                    for (int i = 0; i < count; i++)
                                    {
                                        Tweener t5 = playerChooseStone(thePlayer, 17);
                                        s.Append(t5);
                                    }
                                    //红
                                    count = pickResult.red;
                                    for (int i = 0; i < count; i++)
                                    {
                                        Tweener t6 = playerChooseStone(thePlayer, 18);
                                        s.Append(t6);
                                    }
                                    //棕
                                    count = pickResult.brown;
                                    for (int i = 0; i < count; i++)
                                    {
                                        Tweener t7 = playerChooseStone(thePlayer, 19);
                                        s.Append(t7);
                                    }
                                    s.onComplete = () => {
                                        PlayerPlaceStone(thePlayer, pickResult.cardid);
                                        InvokeCompleteMessage(1f);
                                        if (thePlayer == me)
                                        {
                                            showBackStoneArrow();
                                        }
                                     };
                                }
                                

                                break;
                            //预约牌堆上的牌
                            case 3: 
                                // The reserve flag goes on the acting avatar's action bean before
                                // any tween starts, so it is already true while the card animates.
                                actionBean.isWanted = true;                               
                                Tweener tweener3 = OpenChooseBox(thePlayer);
                                if (tweener3 != null) {
                                    tweener3.onComplete = () => {
                                        Tweener tweener4 = playerChooseCard(thePlayer, pickResult.cardid);//玩家选牌                     
                                        // The gold tween is started but not chained: it runs
                                        // alongside the card tween, and completion waits only on
                                        // the card tween's onComplete.
                                        if (pickResult.gold > 0)
                                        {
                                            playerChooseStone(thePlayer, 20);//拿金币
                                        }
                                        tweener4.onComplete = () => {
                                            PlayerPlaceStone(thePlayer, pickResult.cardid);
                                            InvokeCompleteMessage(1f);
                                            if (thePlayer == me)
                                            {
                                                showBackStoneArrow();
                                            }
                                        };
                                    };
                                }
                                else {
                                    // Same as the callback path: the card tween and the optional
                                    // gold tween start together.
                                    Tweener tweener4 = playerChooseCard(thePlayer, pickResult.cardid);//玩家选牌                     
                                    if (pickResult.gold > 0)
                                    {
                                        playerChooseStone(thePlayer, 20);//拿金币
                                    }
                                    tweener4.onComplete = () => {
                                        PlayerPlaceStone(thePlayer, pickResult.cardid);
                                        InvokeCompleteMessage(1f);
                                        if (thePlayer == me)
                                        {
                                            showBackStoneArrow();
                                        }
                                     };
                                }                              
                                break;
                            //预约选中的备选牌
                            case 4: 
                                // playerScript is captured here so the callback can read the
                                // player's wanteds for the non-local lookup.
                                Player playerScript = thePlayer.GetComponent<Player>();
                                Tweener tweener5 = OpenChooseBox(thePlayer);
                                if (tweener5 != null) {
                                    tweener5.onComplete = () => {
                                        Tweener tweener6 = null;
                                        // The local player's reserved cards exist as objects in
                                        // cards_order, so cardid indexes that list directly; for
                                        // other players it indexes their wanteds beans instead.
                                        if (thePlayer == me)
                                        {
                                            tweener6 = ChooseOrderCard(thePlayer, cards_order[pickResult.cardid]);
                                        }
                                        else
                                        {
                                            CardBean card = null;
                                            // A cardid of 100 switches to a search of wanteds by
                                            // pickResult.id; the loop does not stop early, so with
                                            // duplicate ids the last match wins, and with no match
                                            // card stays null when passed to
                                            // otherPlayerChooseOrder.
                                            if (pickResult.cardid != 100)
                                            {
                                                card = playerScript.bean.wanteds[pickResult.cardid];
                                            }
                                            else
                                            {
                                                foreach (CardBean c in playerScript.bean.wanteds)
                                                {
                                                    if (c.id == pickResult.id)
                                                    {
                                                        card = c;
                                                    }

                                                }
                                            }

                                            tweener6 = otherPlayerChooseOrder(thePlayer, card);
                                        }
                                        tweener6.onComplete = () =>
                                        {
                                            // Here the gold tween starts only after the
                                            // reserved-card tween ends, not alongside it as in
                                            // actions 3 and 7.
                                            if (pickResult.gold>0) {
                                                playerChooseStone(thePlayer, 20);//拿金币
                                            }
                                            PlayerPlaceStone(thePlayer, pickResult.cardid);
                                            InvokeCompleteMessage(1f);
                                        };
                                    };
                                }
                                else {
                                    // Same lookup and ordering as in the callback above, run at
                                    // once because no choose-box tween was returned.
                                    Tweener tweener6 = null;
                                    if (thePlayer == me)
                                    {
                                        tweener6 = ChooseOrderCard(thePlayer, cards_order[pickResult.cardid]);
                                    }
                                    else
                                    {
                                        CardBean card = null;
                                        if (pickResult.cardid != 100)
                                        {
                                            card = playerScript.bean.wanteds[pickResult.cardid];
                                        }
                                        else
                                        {
                                            foreach (CardBean c in playerScript.bean.wanteds)
                                            {
                                                if (c.id == pickResult.id)
                                                {
                                                    card = c;
                                                }

                                            }
                                        }

                                        tweener6 = otherPlayerChooseOrder(thePlayer, card);
                                    }
                                    tweener6.onComplete = () =>
                                    {
                                        if (pickResult.gold > 0)
                                        {
                                            playerChooseStone(thePlayer, 20);//拿金币
                                        }
                                        PlayerPlaceStone(thePlayer, pickResult.cardid);
                                        InvokeCompleteMessage(1f);
                                    };
                                }
                                break;
                            //玩家选择成就
                            case 5: 
                                // If the local noble chooser is still open (nobles_choose is not
                                // null), it is finished first so it does not stay on screen.
                                if (thePlayer == me)
                                {
                                    if (nobles_choose != null)
                                    {
                                        FinishChooseNoble();
                                    }
                                }
                                // The noble at showNobles[cardid] goes to the acting player;
                                // completion is reported after 2 s.
                                ReceiveNoble(thePlayer, showNobles[pickResult.cardid], false);
                                InvokeCompleteMessage(2f);
                                break;
                            //玩家还石头
                            case 6: 
                                // Returned stones are each animated by a separate PayStone call,
                                // not queued in a sequence, in the order white, blue, green, red,
                                // brown, gold (15 to 20). Example: white 1 and gold 2 give
                                // PayStone(15), PayStone(20), PayStone(20). Completion is reported
                                // after 1 s whatever the count.
                                int stonesCount_1 = pickResult.white;
                                for (int i = 0; i < stonesCount_1; i++)
                                {
                                    PayStone(thePlayer, 15);
                                }
                                stonesCount_1 = pickResult.blue;
                                for (int i = 0; i < stonesCount_1; i++)
                                {
                                    PayStone(thePlayer, 16);
                                }
                                stonesCount_1 = pickResult.green;
                                for (int i = 0; i < stonesCount_1; i++)
                                {
                                    PayStone(thePlayer, 17);
                                }
                                stonesCount_1 = pickResult.red;
                                for (int i = 0; i < stonesCount_1; i++)
                                {
                                    PayStone(thePlayer, 18);
                                }
                                stonesCount_1 = pickResult.brown;
                                for (int i = 0; i < stonesCount_1; i++)
                                {
                                    PayStone(thePlayer, 19);
                                }
                                stonesCount_1 = pickResult.gold;
                                for (int i = 0; i < stonesCount_1; i++)
                                {
                                    PayStone(thePlayer, 20);
                                }
                                InvokeCompleteMessage(1f);
                                if (thePlayer == me)
                                {
                                    showBackStoneArrow();
                                }
                                break;
                            //玩家预约牌桌面上的牌
                            case 7: 
                                // Same shape as action 3, but the face-up card moves through the
                                // Sequence returned by PlayerOrderInCards, and completion waits 2
                                // s after it.
                                actionBean.isWanted = true;
                                Tweener tweener7 = OpenChooseBox(thePlayer);
                                if (tweener7 != null)
                                {
                                    tweener7.onComplete = () =>
                                    {
                                        Sequence seq = PlayerOrderInCards(thePlayer, pickResult.cardid);
                                        if (pickResult.gold > 0)
                                        {
                                            playerChooseStone(thePlayer, 20);
                                        }
                                        seq.onComplete = () => {
                                            PlayerPlaceStone(thePlayer, pickResult.cardid);
                                            InvokeCompleteMessage(2f);
                                            if (thePlayer == me)
                                            {
                                                showBackStoneArrow();
                                            }
                                        };
                                    };
                                }
                                else {
                                    // Same as the callback path: gold, when taken, runs alongside
                                    // the sequence, and completion waits on the sequence only.
                                    Sequence seq = PlayerOrderInCards(thePlayer, pickResult.cardid);
                                    if (pickResult.gold > 0)
                                    {
                                        playerChooseStone(thePlayer, 20);
                                    }
                                    seq.onComplete = () => {
                                        PlayerPlaceStone(thePlayer, pickResult.cardid);
                                        InvokeCompleteMessage(2f);
                                        if (thePlayer == me)
                                        {
                                            showBackStoneArrow();
                                        }
                                    };
                                }
                                break;
                        }
                    }
                    break;
                //轮到谁选成就
                case ReceiveMessageType.MessageType_PRO_PICKNOBEL:
                    if (!isReady)
                    {
                        InvokeCompleteMessage(0f);
                        return;
                    }
                    // The body here is a bare userid string, parsed with int.Parse on every loop
                    // pass; a non-numeric body throws FormatException.
                    GameObject thePlayer2 = null;
                    foreach (GameObject a in players)
                    {
                        Player script = a.GetComponent<Player>();
                        if (script.bean.userid == int.Parse(bean.body))
                        {
                            thePlayer2 = a;
                            HighlightTurnPlayer(a);
                            break;
                        }
                    }
                    // When no avatar matches, thePlayer2 stays null, which differs from me, so the
                    // waiting toast is shown.
                    if (thePlayer2 == me)
                    {
                        me.GetComponent<Player>().actionBean.hasPost = false;//状态设置为未回复
                        // hasPost is cleared first, then the chooser opens with the nobles this
                        // player qualifies for.
                        ChooseNoble(PlayerMatchedNobles(thePlayer2));
                    }
                    else
                    {
                        // The seat in the toast comes from index_turn as left by the last turn
                        // prompt or sync, not from this message.
                        ShowToast("等待" + (index_turn + 1) + "号玩家选择一张成就卡");
                    }
                    InvokeCompleteMessage(1f);
                    // The countdown restarts from the room timeout, as on a card turn.
                    timeNow =GameRuleSetting.instance().room.timeout;
                    break;
                //轮到谁还石头了
                case ReceiveMessageType.MessageType_PRO_PUllSTONE:
                    if (!isReady)
                    {
                        InvokeCompleteMessage(0f);
                        return;
                    }
                    // Same userid lookup as the noble prompt, with the body parsed on each pass.
                    GameObject thePlayer3 = null;
                    foreach (GameObject a in players)
                    {
                        Player script = a.GetComponent<Player>();
                        if (script.bean.userid == int.Parse(bean.body))
                        {
                            thePlayer3 = a;
                            HighlightTurnPlayer(a);
                            break;
                        }
                    }
                    if (thePlayer3 == me)
                    {
                        // Only Online mode enters PullStones here, while a card turn also accepts
                        // History mode; in other modes the local player's return prompt does
                        // nothing.
                        if (GameRuleSetting.instance().mode == GameMode.Online) {
                            me.GetComponent<Player>().actionBean.hasPost = false;//状态设置为未回复
                            state = GameState.PullStones;
                            ShowToast("请退还多余的宝石");
                            showBackStoneArrow();
                        }                   
                    }
                    else
                    {
                        ShowToast("等待" + (index_turn + 1) + "号玩家退还多余的宝石");
                    }
                    InvokeCompleteMessage(1f);
                    timeNow =GameRuleSetting.instance().room.timeout;
                    break;
                //游戏结束
                case ReceiveMessageType.MessageType_GAMEOVER:
                    // The countdown stops and the final data goes to GameOver; this branch does
                    // not call InvokeCompleteMessage itself.
                    timeNow = 0;
                    GameOverData data = JsonMapper.ToObject<GameOverData>(bean.body);
                    GameOver(data);
                    break;
                // Full snapshot: marks the game ready, rebuilds every seat, the decks, bank,
                // nobles and face-up cards without animation, then restores the countdown, the
                // final-round covers and the local player's pending prompt.
                case ReceiveMessageType.MessageType_DATASYN:
                    isReady = true;
                    SynData synData = JsonMapper.ToObject<SynData>(bean.body);
                    // msg is optional; a toast appears only when it is present.
                    if (synData.msg != null)
                    {
                        ShowToast(synData.msg);
                    }
                    // firstSeat comes from the snapshot, replacing whatever the first turn prompt
                    // recorded.
                    firstSeat = synData.firstseat;
                    //玩家数据同步
                    foreach (PlayerData playerData in synData.players)
                    {
                        // Players are placed by seatnum; the one matching synData.player is the
                        // current turn and gets the highlight.
                        GameObject synPlayer = players[playerData.seatnum];
                        if (playerData.userid == synData.player.userid) {
                            HighlightTurnPlayer(synPlayer);
                        }
                        SynPlayerData(synPlayer, playerData);
                    }
                    //场面数据同步
                    cardBeans3 = synData.game.cardList.levelThree;
                    cardBeans2 = synData.game.cardList.levelTwo;
                    cardBeans1 = synData.game.cardList.levelOne;
                    stoneBeans = new StonesBean()
                    {
                        white = synData.game.chips.white,
                        blue = synData.game.chips.blue,
                        green = synData.game.chips.green,
                        red = synData.game.chips.red,
                        brown = synData.game.chips.brown,
                        gold = synData.game.chips.gold
                    };
                    nobleBeans = synData.game.nobleList;
                    // With animated false, the builders run immediately one after another instead
                    // of through the staggered Invoke calls used when dealing.
                    animated = false;
                    initStoneCards();
                    initStones();
                    initShowNobles();
                    // Face-up cards are rebuilt from the snapshot's frontCard list into their
                    // fixed slots instead of being dealt.
                    SynShowCards(synData.game.frontCard);
                    // Bank counters are refreshed for every stone index, 15 (white) through 20
                    // (gold).
                    showStonesNum(15);
                    showStonesNum(16);
                    showStonesNum(17);
                    showStonesNum(18);
                    showStonesNum(19);
                    showStonesNum(20);
                    //操作倒计时同步                    
                    index_turn = synData.player.seatnum;
                    GameObject turnPlayer = players[index_turn];
                    GameObject timer2 = turnPlayer.transform.GetChild(0).gameObject;
                    img_turn = timer2.GetComponent<Image>();
                    // The final round is on once any player has 15 points or more.
                    bool isFinalRound = false;
                    foreach (GameObject player in players)
                    {
                        if (player.GetComponent<Player>().bean.score >= 15)
                        {
                            isFinalRound = true;
                            break;
                        }
                    }
                    if (isFinalRound)
                    {
                        GameObject currentPlayer = players[index_turn];
                        // Unless the current seat is the starting seat, the seat just before it is
                        // covered; seat 0 wraps to the last seat. Example: with 4 players and the
                        // turn at seat 0, players[3] is covered; at seat 2, players[1].
                        // gameRule.num equals the players count when initGame has built both.
                        if (index_turn != firstSeat)
                        {
                            GameObject lastPlayer = null;
                            if (index_turn == 0)
                            {
                                lastPlayer = players[GameRuleSetting.instance().gameRule.num - 1];
                            }
                            else
                            {
                                lastPlayer = players[index_turn - 1];
                            }
                            coverPlayer(true, lastPlayer);
                        }
                        // The current player is covered as well when the pending action is a card
                        // pick or a stone return, but not for a noble pick.
                        if (synData.action == (int)ReceiveMessageType.MessageType_PRO_PICKCARD || synData.action == (int)ReceiveMessageType.MessageType_PRO_PUllSTONE)
                        {
                            coverPlayer(true, currentPlayer);
                        }
                    }

                    // The countdown resumes from the snapshot's remaining time, not the full room
                    // timeout.
                    timeNow = synData.timeout;
                    //选牌相关操作
                    if (synData.player.userid == NetManager.Instance().userData.userid)
                    {
                        switch (synData.action)
                        {
                            //选牌
                            case (int)ReceiveMessageType.MessageType_PRO_PICKCARD:
                                ShowToast("该你选了");
                                state = GameState.PlayerTurn;
                                HandleCardHighlight(true);
                                break;
                            //选成就
                            case (int)ReceiveMessageType.MessageType_PRO_PICKNOBEL:
                                ChooseNoble(PlayerMatchedNobles(me));
                                break;
                            //退石头
                            case (int)ReceiveMessageType.MessageType_PRO_PUllSTONE:
                                ShowToast("请退还多余的宝石");
                                state = GameState.PullStones;
                                showBackStoneArrow();
                                break;
                            default: break;
                        }
                    }
                    else
                    {
                        // Any other player's turn turns off card highlighting for the local
                        // player.
                        HandleCardHighlight(false);
                    }
                    InvokeCompleteMessage(1f);
                    break;
                case ReceiveMessageType.MessageType_OFFLINE:
                    // The body is a player record passed to RefreshplayerState, and the message
                    // completes at once.
                    PlayerBean playerBean = JsonMapper.ToObject<PlayerBean>(bean.body);
                    RefreshplayerState(playerBean);
                    InvokeCompleteMessage(0f);
                    break;
                case ReceiveMessageType.MessageType_SURRENDER:
                    SurrenderBean sb = JsonMapper.ToObject<SurrenderBean>(bean.body);

                    // Only the local user who asked to surrender sees the remaining wait time.
                    if (sb.playerId == NetManager.Instance().userData.userid) {
                        // tips starts null; C# string concatenation treats null as empty, so the
                        // first unit appends normally. Zero units are skipped: 3725 s gives 1 hour
                        // (left 125), 2 minutes (left 5), 5 seconds; 3605 s skips the minutes.
                        // With leftTime 0 nothing is appended and the toast shows only the suffix.
                        string tips = null;
                        int left = sb.leftTime;
                        int h = left / 3600;
                        if (h > 0) {
                            tips += h + "小时";
                            left = left % 3600;
                        }
                        int m = left / 60;
                        if (m > 0) {
                            tips += m + "分";
                            left = left % 60;
                        }
                        if (left > 0) {
                            tips += left + "秒";
                        }
                        ShowToast(tips + "才允许认输");
                    }
                    InvokeCompleteMessage(0f);
                    break;
                default:
                    InvokeCompleteMessage(0f);
                    break;
            }
        }

        /// <summary>
        /// Copies one seat's snapshot (chips, nobles, reserved book, the five colored card lists
        /// and score) onto the avatar's bean. For the local seat it also rebuilds the reserved
        /// cards as clickable objects, and every seat's view is refreshed at the end.
        /// </summary>
        private void SynPlayerData(GameObject thePlayer,PlayerData theData) {
            Player Script = thePlayer.GetComponent<Player>();
            Script.bean.stones = theData.chips;
            Script.bean.nobles = theData.nobleList;
            Script.bean.wanteds = theData.book;
            Script.bean.whiteCards = theData.white;
            Script.bean.blueCards = theData.blue;
            Script.bean.greenCards = theData.green;
            Script.bean.redCards = theData.red;
            Script.bean.brownCards = theData.brown;
            Script.bean.score = theData.score;
            if (me == thePlayer) {
                ShowSelfStonesNum(false);
                if (theData.book.Count > 0) {
                    // Each reserved card is created from the card prefab and dressed like a
                    // face-up card: background by color and level, then a score badge, then cost
                    // slots.
                    for (int i = 0; i < theData.book.Count; i++) {
                        CardBean cb = theData.book[i];
                        GameObject card = GameObject.Instantiate(Resources.Load("Prefabs/Stones/card") as GameObject);
                        Image sp = card.GetComponent<Image>();
                        // fcolor 1 to 5 selects white, blue, green, red, brown, and the level is
                        // appended to the resource name; fcolor 4 with level 2 loads bg_red2. Any
                        // other fcolor keeps the prefab's own sprite.
                        switch (cb.fcolor)
                        {
                            case 1:
                                sp.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_white" + cb.level).GetComponent<SpriteRenderer>().sprite;
                                break;
                            case 2:
                                sp.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_blue" + cb.level).GetComponent<SpriteRenderer>().sprite;
                                break;
                            case 3:
                                sp.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_green" + cb.level).GetComponent<SpriteRenderer>().sprite;
                                break;
                            case 4:
                                sp.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_red" + cb.level).GetComponent<SpriteRenderer>().sprite;
                                break;
                            case 5:
                                sp.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_brown" + cb.level).GetComponent<SpriteRenderer>().sprite;
                                break;
                            default: break;
                        }
                        // Child 0 is the score badge, shown only for scoring cards; a score of 3
                        // loads num3_stone.
                        if (cb.score > 0)
                        {
                            Transform str = card.transform.GetChild(0);
                            str.gameObject.SetActive(true);
                            Image image = str.GetComponent<Image>();
                            image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/num" + cb.score + "_stone").GetComponent<SpriteRenderer>().sprite;
                        }
                        Transform x = null;
                        Transform icon = null;
                        Transform text = null;
                        // Costs fill consecutive slots from child 1, skipping zero colors.
                        // Example: blue 3 and brown 2 put blue in child 1 and brown in child 2,
                        // leaving children 3 to 5 as the prefab has them. Each slot's child 0 is
                        // the gem icon and child 1 the number.
                        int[] stoneNums = new int[]{cb.white,cb.blue,cb.green,cb.red,cb.brown};
                        int index = 1;
                        for (int j=0;j< stoneNums.Length; j++) {
                            int num = stoneNums[j];
                            if (num > 0) {
                                x = card.transform.GetChild(index);
                                x.gameObject.SetActive(true);
                                icon = x.GetChild(0);
                                text = x.GetChild(1);
                                Text str = text.GetComponent<Text>();
                                str.text = num.ToString();
                                Image image = icon.GetComponent<Image>();
                                // j follows the stoneNums order, so case 0 is white through case 4
                                // brown; each case sets the icon and a text color from an RGBA hex
                                // string.
                                switch(j) {
                                    case 0:
                                        image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_whiteStoneNum").GetComponent<SpriteRenderer>().sprite;
                                        str.color = CommonFunc.HexToColor("717171FF");
                                        break;
                                    case 1:
                                        image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_blueStoneNum").GetComponent<SpriteRenderer>().sprite;
                                        str.color = CommonFunc.HexToColor("AEFCFFFF");
                                        break;
                                    case 2:
                                        image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_greenStoneNum").GetComponent<SpriteRenderer>().sprite;
                                        str.color = CommonFunc.HexToColor("E3FFBCFF");
                                        break;
                                    case 3:
                                        image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_redStoneNum").GetComponent<SpriteRenderer>().sprite;
                                        str.color = CommonFunc.HexToColor("FFD7B6FF");
                                        break;
                                    case 4:
                                        image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_brownStoneNum").GetComponent<SpriteRenderer>().sprite;
                                        str.color = CommonFunc.HexToColor("FFB866FF");
                                        break;
                                    default:break;
                                }
                                ++index;
                            }
                        }
                        // Reserved cards are marked IsOrder and numbered from 26 upward, matching
                        // cardGroup child 26+i for their position; face-up cards use 0 to 11.
                        Card script = card.GetComponent<Card>();
                        script.state = CardState.IsOrder;
                        script.index = 26 + i;
                        script.clickCallBack += clickCard;
                        script.bean = cb;
                        card.transform.localScale = new Vector3(0.55714285f, 0.5555556f, 1);
                        Transform tar = cardGroup.transform.GetChild(26 + i);
                        // Parented under playersLayer without keeping world position, then given
                        // the local position of the matching cardGroup placeholder.
                        card.transform.SetParent(playersLayer.transform, false);
                        card.transform.localPosition = tar.localPosition;
                        // Appended to cards_order, the list that action 4 indexes by cardid for
                        // the local player.
                        cards_order.Add(card);                      
                    }
                }


            }
            RefreshPlayerView(thePlayer);
        }

        /// <summary>
        /// Rebuilds the face-up grid. A null list leaves showCards untouched; otherwise showCards
        /// is replaced by 12 empty slots and bean i fills slot i at cardGroup child i. Null beans
        /// leave their slot empty, and the list may hold at most 12 entries.
        /// </summary>
        private void SynShowCards(List<CardBean> cardBeans) {
            if (cardBeans == null) {
                return;
            }
            showCards = new GameObject[12];
            for (int i = 0; i < cardBeans.Count; i++)
            {
                CardBean item = cardBeans[i];
                if (item != null)
                {
                    // Built the same way as a reserved card in SynPlayerData; only the card state,
                    // index and callbacks differ.
                    GameObject card = GameObject.Instantiate(Resources.Load("Prefabs/Stones/card") as GameObject);
                    Transform tar = cardGroup.transform.GetChild(i);
                    Image sp = card.GetComponent<Image>();
                    switch (item.fcolor)
                    {
                        case 1:
                            sp.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_white" + item.level).GetComponent<SpriteRenderer>().sprite;
                            break;
                        case 2:
                            sp.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_blue" + item.level).GetComponent<SpriteRenderer>().sprite;
                            break;
                        case 3:
                            sp.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_green" + item.level).GetComponent<SpriteRenderer>().sprite;
                            break;
                        case 4:
                            sp.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_red" + item.level).GetComponent<SpriteRenderer>().sprite;
                            break;
                        case 5:
                            sp.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_brown" + item.level).GetComponent<SpriteRenderer>().sprite;
                            break;
                        default: break;
                    }
                    // Score badge in child 0, shown only when the card scores.
                    if (item.score > 0)
                    {
                        Transform str = card.transform.GetChild(0);
                        str.gameObject.SetActive(true);
                        Image image = str.GetComponent<Image>();
                        image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/num" + item.score + "_stone").GetComponent<SpriteRenderer>().sprite;
                        
                    }
                    Transform x = null;
                    Transform icon = null;
                    Transform text = null;
                    // Same cost-slot packing as for reserved cards: nonzero colors fill children
                    // from 1 in white, blue, green, red, brown order.
                    int[] stoneNums = new int[] { item.white, item.blue, item.green, item.red, item.brown };
                    int index = 1;
                    for (int j = 0; j < stoneNums.Length; j++)
                    {
                        int num = stoneNums[j];
                        if (num > 0)
                        {
                            x = card.transform.GetChild(index);
                            x.gameObject.SetActive(true);
                            icon = x.GetChild(0);
                            text = x.GetChild(1);
                            Text str = text.GetComponent<Text>();
                            str.text = num.ToString();
                            Image image = icon.GetComponent<Image>();
                            switch (j)
                            {
                                case 0:
                                    image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_whiteStoneNum").GetComponent<SpriteRenderer>().sprite;
                                    str.color = CommonFunc.HexToColor("717171FF");
                                    break;
                                case 1:
                                    image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_blueStoneNum").GetComponent<SpriteRenderer>().sprite;
                                    str.color = CommonFunc.HexToColor("AEFCFFFF");
                                    break;
                                case 2:
                                    image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_greenStoneNum").GetComponent<SpriteRenderer>().sprite;
                                    str.color = CommonFunc.HexToColor("E3FFBCFF");
                                    break;
                                case 3:
                                    image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_redStoneNum").GetComponent<SpriteRenderer>().sprite;
                                    str.color = CommonFunc.HexToColor("FFD7B6FF");
                                    break;
                                case 4:
                                    image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_brownStoneNum").GetComponent<SpriteRenderer>().sprite;
                                    str.color = CommonFunc.HexToColor("FFB866FF");
                                    break;
                                default: break;
                            }
                            ++index;
                        }
                    }
                    // Face-up cards keep their slot number as index, are marked IsShowing and get
                    // both click and long-tap handlers; reserved cards get only the click handler.
                    Card script = card.GetComponent<Card>();
                    script.bean = item;
                    script.index = i;
                    script.state = CardState.IsShowing;
                    script.clickCallBack += clickCard;
                    script.longTapCallBack += longTapCard;
                    showCards[i] = card;
                    card.transform.SetParent(showCardsLayer.transform, false);
                    card.transform.localPosition = tar.localPosition;
                    // Moved to the end of the layer's children so it draws above earlier siblings.
                    card.transform.SetAsLastSibling();
                }

            }
        }

        /// <summary>
        /// Creates one avatar per seat and wires the six bank boxes. In Online and History mode the
        /// seat count comes from room.maxnum and replaces gameRule with a new GameRuleItem holding
        /// just that count; otherwise the existing gameRule.num is used.
        /// </summary>
        private void initGame() {
            int num = 0;
            if (GameRuleSetting.instance().mode == GameMode.Online|| GameRuleSetting.instance().mode == GameMode.History) {
                
                num = GameRuleSetting.instance().room.maxnum;
                GameRuleSetting.instance().gameRule = new GameRuleItem();
                GameRuleSetting.instance().gameRule.num = num;

            } else {
                num = GameRuleSetting.instance().gameRule.num;
            }
            int i;
            players = new GameObject[num];
            for (i = 0; i < num; i++)
            {
                // playersLayer must have at least num children; child i becomes seat i, is
                // activated and gets index i.
                Transform tar = playersLayer.transform.GetChild(i);

                tar.gameObject.SetActive(true);

                Player playerComponent = tar.GetComponent<Player>();
                // += adds to any clickPlayer handler already attached to this child.
                playerComponent.clickCallBack += clickPlayer;
                playerComponent.index = i;

                // Every list starts empty rather than null, so code reading a fresh bean before
                // the first sync can iterate without null checks.
                PlayerBean bean = new PlayerBean()
                {
                    stones = new StonesBean(),
                    whiteCards = new List<CardBean>(),
                    blueCards = new List<CardBean>(),
                    greenCards = new List<CardBean>(),
                    redCards = new List<CardBean>(),
                    brownCards = new List<CardBean>(),
                    wanteds = new List<CardBean>(),
                    nobles = new List<NobleCardBean>()
                };
                playerComponent.bean = bean;
                players[i] = tar.gameObject;
            }
            // Bank boxes get indices 15 to 20, white to gold, the same indices the stone
            // animations above use; the callback is assigned with =, replacing any earlier one.
            StoneBox script = stoneBox_white.GetComponent<StoneBox>();
            script.index = 15;
            script.clickCallBack = clickStoneBox;

            script = stoneBox_blue.GetComponent<StoneBox>();
            script.index = 16;
            script.clickCallBack = clickStoneBox;

            script = stoneBox_green.GetComponent<StoneBox>();
            script.index = 17;
            script.clickCallBack = clickStoneBox;

            script = stoneBox_red.GetComponent<StoneBox>();
            script.index = 18;
            script.clickCallBack = clickStoneBox;

            script = stoneBox_brown.GetComponent<StoneBox>();
            script.index = 19;
            script.clickCallBack = clickStoneBox;

            script = stoneBox_gold.GetComponent<StoneBox>();
            script.index = 20;
            script.clickCallBack = clickStoneBox;
        }
        #endregion
    }

}
