/*
 * Updates the Stones game's player-facing UI from each Player's bean. This covers card and stone
 * counts in the local player's own panel and on every seat, the score label, pile count badges,
 * the over-10 return arrows, voice mic and speaker toggles, speaking indicators and gift
 * animations. Views are found only by fixed child indices in the scene hierarchy, so reordering
 * prefab children breaks these lookups. Sprites are swapped by loading prefabs from Resources and
 * taking their SpriteRenderer sprite. The methods share fields of the partial class such as me,
 * players and the stone pile lists, and several return early when the game is not online or there
 * is no local player.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;



namespace Stones
{
    public partial class StonesGame : AlvaraGameControl
    {
        // ================================================玩家信息面板====================start
        void RefreshPlayerView(GameObject thePlayer)
        {
            // The player object must carry a Player component; its bean supplies the card lists,
            // stone counts, wanted cards and score read below.
            Player thePlayerScript = thePlayer.GetComponent<Player>();

            Transform meCardGroup = null;
            Transform cardGroupChild = null;
            Transform elementChild = null;
            Image cardSprite = null;
            Text cardNum = null;
            //====================我的数据========start
            if (me == thePlayer)
            {
                // Child 29 holds the own-cards panel. Children 1 to 5 are the white, blue, green,
                // red and brown columns and child 6 is gold. Each colour column has an icon at
                // child 0, a card-count box at 1 and a stone-count box at 2.
                Transform cardGroup = this.cardGroup.transform.GetChild(29);

                //白卡
                meCardGroup = cardGroup.GetChild(1);
                cardSprite = meCardGroup.GetChild(0).GetComponent<Image>();
                // The colour icon shows when the player has either cards or stones of that colour,
                // e.g. 0 blue cards and 2 blue stones shows the icon with only the stone box.
                if (thePlayerScript.bean.whiteCards.Count > 0 || thePlayerScript.bean.stones.white > 0)
                {
                    cardSprite.gameObject.SetActive(true);
                }
                else
                {
                    cardSprite.gameObject.SetActive(false);
                }
                cardGroupChild = meCardGroup.GetChild(1);
                elementChild = cardGroupChild.GetChild(0);
                // Each count box is hidden at zero rather than showing 0, and its Text sits on the
                // box's first child.
                if (thePlayerScript.bean.whiteCards.Count > 0)
                {
                    cardNum = elementChild.GetComponent<Text>();
                    cardNum.text = thePlayerScript.bean.whiteCards.Count + "";
                    cardGroupChild.gameObject.SetActive(true);
                }
                else
                {
                    cardGroupChild.gameObject.SetActive(false);
                }
                cardGroupChild = meCardGroup.GetChild(2);
                elementChild = cardGroupChild.GetChild(0);
                if (thePlayerScript.bean.stones.white > 0)
                {
                    cardNum = elementChild.GetComponent<Text>();
                    cardNum.text = thePlayerScript.bean.stones.white + "";
                    cardGroupChild.gameObject.SetActive(true);
                }
                else
                {
                    cardGroupChild.gameObject.SetActive(false);
                }


                //蓝卡
                meCardGroup = cardGroup.GetChild(2);
                cardSprite = meCardGroup.GetChild(0).GetComponent<Image>();
                if (thePlayerScript.bean.blueCards.Count > 0 || thePlayerScript.bean.stones.blue > 0)
                {
                    cardSprite.gameObject.SetActive(true);
                }
                else
                {
                    cardSprite.gameObject.SetActive(false);
                }
                cardGroupChild = meCardGroup.GetChild(1);
                elementChild = cardGroupChild.GetChild(0);
                if (thePlayerScript.bean.blueCards.Count > 0)
                {
                    cardNum = elementChild.GetComponent<Text>();
                    cardNum.text = thePlayerScript.bean.blueCards.Count + "";
                    cardGroupChild.gameObject.SetActive(true);
                }
                else
                {
                    cardGroupChild.gameObject.SetActive(false);
                }
                cardGroupChild = meCardGroup.GetChild(2);
                elementChild = cardGroupChild.GetChild(0);
                if (thePlayerScript.bean.stones.blue > 0)
                {
                    cardNum = elementChild.GetComponent<Text>();
                    cardNum.text = thePlayerScript.bean.stones.blue + "";
                    cardGroupChild.gameObject.SetActive(true);
                }
                else
                {
                    cardGroupChild.gameObject.SetActive(false);
                }


                //绿卡
                meCardGroup = cardGroup.GetChild(3);
                cardSprite = meCardGroup.GetChild(0).GetComponent<Image>();
                if (thePlayerScript.bean.greenCards.Count > 0 || thePlayerScript.bean.stones.green > 0)
                {
                    cardSprite.gameObject.SetActive(true);
                }
                else
                {
                    cardSprite.gameObject.SetActive(false);
                }
                cardGroupChild = meCardGroup.GetChild(1);
                elementChild = cardGroupChild.GetChild(0);
                if (thePlayerScript.bean.greenCards.Count > 0)
                {
                    cardNum = elementChild.GetComponent<Text>();
                    cardNum.text = thePlayerScript.bean.greenCards.Count + "";
                    cardGroupChild.gameObject.SetActive(true);
                }
                else
                {
                    cardGroupChild.gameObject.SetActive(false);
                }
                cardGroupChild = meCardGroup.GetChild(2);
                elementChild = cardGroupChild.GetChild(0);
                if (thePlayerScript.bean.stones.green > 0)
                {
                    cardNum = elementChild.GetComponent<Text>();
                    cardNum.text = thePlayerScript.bean.stones.green + "";
                    cardGroupChild.gameObject.SetActive(true);
                }
                else
                {
                    cardGroupChild.gameObject.SetActive(false);
                }



                //红卡
                meCardGroup = cardGroup.GetChild(4);
                cardSprite = meCardGroup.GetChild(0).GetComponent<Image>();
                if (thePlayerScript.bean.redCards.Count > 0 || thePlayerScript.bean.stones.red > 0)
                {
                    cardSprite.gameObject.SetActive(true);
                }
                else
                {
                    cardSprite.gameObject.SetActive(false);
                }
                cardGroupChild = meCardGroup.GetChild(1);
                elementChild = cardGroupChild.GetChild(0);
                if (thePlayerScript.bean.redCards.Count > 0)
                {
                    cardNum = elementChild.GetComponent<Text>();
                    cardNum.text = thePlayerScript.bean.redCards.Count + "";
                    cardGroupChild.gameObject.SetActive(true);
                }
                else
                {
                    cardGroupChild.gameObject.SetActive(false);
                }
                cardGroupChild = meCardGroup.GetChild(2);
                elementChild = cardGroupChild.GetChild(0);
                if (thePlayerScript.bean.stones.red > 0)
                {
                    cardNum = elementChild.GetComponent<Text>();
                    cardNum.text = thePlayerScript.bean.stones.red + "";
                    cardGroupChild.gameObject.SetActive(true);
                }
                else
                {
                    cardGroupChild.gameObject.SetActive(false);
                }


                //棕卡
                meCardGroup = cardGroup.GetChild(5);
                cardSprite = meCardGroup.GetChild(0).GetComponent<Image>();
                if (thePlayerScript.bean.brownCards.Count > 0 || thePlayerScript.bean.stones.brown > 0)
                {
                    cardSprite.gameObject.SetActive(true);
                }
                else
                {
                    cardSprite.gameObject.SetActive(false);
                }
                cardGroupChild = meCardGroup.GetChild(1);
                elementChild = cardGroupChild.GetChild(0);
                if (thePlayerScript.bean.brownCards.Count > 0)
                {
                    cardNum = elementChild.GetComponent<Text>();
                    cardNum.text = thePlayerScript.bean.brownCards.Count + "";
                    cardGroupChild.gameObject.SetActive(true);
                }
                else
                {
                    cardGroupChild.gameObject.SetActive(false);
                }
                cardGroupChild = meCardGroup.GetChild(2);
                elementChild = cardGroupChild.GetChild(0);
                if (thePlayerScript.bean.stones.brown > 0)
                {
                    cardNum = elementChild.GetComponent<Text>();
                    cardNum.text = thePlayerScript.bean.stones.brown + "";
                    cardGroupChild.gameObject.SetActive(true);
                }
                else
                {
                    cardGroupChild.gameObject.SetActive(false);
                }


                //金卡
                meCardGroup = cardGroup.GetChild(6);
                // Gold has no cards, so its column has only an icon and one count box, and the
                // Text is on that box itself rather than on a child. Icon and box are shown or
                // hidden together.
                cardSprite = meCardGroup.GetChild(0).GetComponent<Image>();
                cardGroupChild = meCardGroup.GetChild(1);
                if (thePlayerScript.bean.stones.gold > 0)
                {
                    cardNum = cardGroupChild.GetComponent<Text>();
                    cardNum.text = thePlayerScript.bean.stones.gold + "";
                    cardSprite.gameObject.SetActive(true);
                    cardGroupChild.gameObject.SetActive(true);
                }
                else
                {
                    cardGroupChild.gameObject.SetActive(false);
                    cardSprite.gameObject.SetActive(false);
                }
            }
            //====================我的数据========end





            //====================图标下的小数字或图片=================================

            Transform cardSpriteGroup = thePlayer.transform.GetChild(2).GetChild(2);
            // Slots 0 to 4 are the five card colours, each with a card badge at child 0 and a
            // stone badge at child 1. Slot 5 is gold, with its stone badge at child 0 and three
            // wanted-card backs at children 1 to 3.
            for (int i = 0; i < 6; i++)
            {
                Transform colorSlot = cardSpriteGroup.GetChild(i);

                if (i < 5)
                {
                    cardGroupChild = colorSlot.GetChild(0);
                    cardSprite = cardGroupChild.GetComponent<Image>();
                    elementChild = cardGroupChild.GetChild(0);
                    cardNum = elementChild.GetComponent<Text>();

                    // Picks the card list for slot i in the same colour order as the slots: white,
                    // blue, green, red, brown.
                    int num = 0;
                    switch (i)
                    {
                        case 0: num = thePlayerScript.bean.whiteCards.Count; break;
                        case 1: num = thePlayerScript.bean.blueCards.Count; break;
                        case 2: num = thePlayerScript.bean.greenCards.Count; break;
                        case 3: num = thePlayerScript.bean.redCards.Count; break;
                        case 4: num = thePlayerScript.bean.brownCards.Count; break;
                    }
                    // A zero count hides the badge; a positive count shows it with the number.
                    if (num > 0)
                    {
                        cardGroupChild.gameObject.SetActive(true);
                        cardNum.text = num + "";
                    }
                    else
                    {
                        cardGroupChild.gameObject.SetActive(false);
                    }

                    // Leaves cardGroupChild on this slot's stone badge for the shared code after
                    // the branch.
                    cardGroupChild = colorSlot.GetChild(1);
                }
                else
                {
                    cardGroupChild = colorSlot.GetChild(0);
                    // Shows one back per wanted card up to three and hides the rest, e.g. two
                    // wanteds show backs 1 and 2 and hide back 3. Wanted cards beyond the third
                    // are not shown.
                    for (int k = 0; k < 3; k++)
                    {
                        Transform cardSpriteBack = colorSlot.GetChild(k + 1); //依次拿取3个底片
                        if (k < thePlayerScript.bean.wanteds.Count)
                        {
                            CardBean bean = thePlayerScript.bean.wanteds[k];
                            cardSpriteBack.gameObject.SetActive(true);

                            // The back sprite follows the card's level 1, 2 or 3. Any other level
                            // leaves the slot visible with whatever sprite it already had.
                            switch (bean.level)
                            {
                                case 3:
                                    cardSpriteBack.GetComponent<Image>().sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/icon_card3").GetComponent<SpriteRenderer>().sprite;
                                    break;
                                case 2:
                                    cardSpriteBack.GetComponent<Image>().sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/icon_card2").GetComponent<SpriteRenderer>().sprite;
                                    break;
                                case 1:
                                    cardSpriteBack.GetComponent<Image>().sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/icon_card1").GetComponent<SpriteRenderer>().sprite;
                                    break;
                            }
                        }
                        else
                        {
                            cardSpriteBack.gameObject.SetActive(false);
                        }
                    }
                }
                // Both branches leave cardGroupChild on the slot's stone badge, so this shared
                // tail shows the stone count for the colours and gold alike.
                cardSprite = cardGroupChild.GetComponent<Image>();
                elementChild = cardGroupChild.GetChild(0);
                cardNum = elementChild.GetComponent<Text>();

                // Slot index to stone colour follows the same order as the card slots, with index
                // 5 for gold.
                int stone = 0;
                switch (i)
                {
                    case 0: stone = thePlayerScript.bean.stones.white; break;
                    case 1: stone = thePlayerScript.bean.stones.blue; break;
                    case 2: stone = thePlayerScript.bean.stones.green; break;
                    case 3: stone = thePlayerScript.bean.stones.red; break;
                    case 4: stone = thePlayerScript.bean.stones.brown; break;
                    case 5: stone = thePlayerScript.bean.stones.gold; break;
                }
                // As with cards, a zero stone count hides the badge instead of showing 0.
                if (stone > 0)
                {
                    cardGroupChild.gameObject.SetActive(true);
                    cardNum.text = stone + "";
                }
                else
                {
                    cardGroupChild.gameObject.SetActive(false);
                }
            }
            //====================图标下的小数字或图片=================================




            //rankGroup
            Transform rankGroup = thePlayer.transform.GetChild(2).GetChild(1);
            // The score label is child 0 of the seat's child 2/1 group and is rewritten on every
            // refresh.
            Transform rankNum = rankGroup.GetChild(0);
            Text rankNumText = rankNum.GetComponent<Text>();

            rankNumText.text = "得分:" + thePlayerScript.bean.score;
        }

        //显示宝石堆数量
        void showStonesNum(int theIndex)
        {
            //显示宝石堆数量
            Image sprite = null;
            // theIndex 15 to 20 selects the white, blue, green, red, brown or gold pile, and any
            // other value does nothing. The badge sprite is chosen by the pile's count, e.g. 4
            // stones loads num4_stone, so a matching prefab must exist for every count a pile can
            // reach. An empty pile hides the badge.
            switch (theIndex)
            {
                case 15:
                    if (whiteStones.Count > 0)
                    {
                        gameObject_whiteNum.SetActive(true);
                        sprite = gameObject_whiteNum.GetComponent<Image>();
                        sprite.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/num" + whiteStones.Count + "_stone").GetComponent<SpriteRenderer>().sprite;
                    }
                    else
                    {
                        gameObject_whiteNum.SetActive(false);
                    }
                    break;
                case 16:
                    if (blueStones.Count > 0)
                    {
                        gameObject_blueNum.SetActive(true);
                        sprite = gameObject_blueNum.GetComponent<Image>();
                        sprite.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/num" + blueStones.Count + "_stone").GetComponent<SpriteRenderer>().sprite;
                    }
                    else
                    {
                        gameObject_blueNum.SetActive(false);
                    }
                    break;
                case 17:
                    if (greenStones.Count > 0)
                    {
                        gameObject_greenNum.SetActive(true);
                        sprite = gameObject_greenNum.GetComponent<Image>();
                        sprite.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/num" + greenStones.Count + "_stone").GetComponent<SpriteRenderer>().sprite;
                    }
                    else
                    {
                        gameObject_greenNum.SetActive(false);
                    }
                    break;
                case 18:
                    if (redStones.Count > 0)
                    {
                        gameObject_redNum.SetActive(true);
                        sprite = gameObject_redNum.GetComponent<Image>();
                        sprite.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/num" + redStones.Count + "_stone").GetComponent<SpriteRenderer>().sprite;
                    }
                    else
                    {
                        gameObject_redNum.SetActive(false);
                    }
                    break;
                case 19:
                    if (brownStones.Count > 0)
                    {
                        gameObject_brownNum.SetActive(true);
                        sprite = gameObject_brownNum.GetComponent<Image>();
                        sprite.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/num" + brownStones.Count + "_stone").GetComponent<SpriteRenderer>().sprite;
                    }
                    else
                    {
                        gameObject_brownNum.SetActive(false);
                    }
                    break;
                case 20:
                    if (goldStones.Count > 0)
                    {
                        gameObject_goldNum.SetActive(true);
                        sprite = gameObject_goldNum.GetComponent<Image>();
                        sprite.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/num" + goldStones.Count + "_stone").GetComponent<SpriteRenderer>().sprite;
                    }
                    else
                    {
                        gameObject_goldNum.SetActive(false);
                    }
                    break;
            }
        }

        //我已经拥有的宝石数量  以及  这一轮我选择的宝石数量 (countClick是为了区分是显示1/10  还是  0/10 )
        void ShowSelfStonesNum(Boolean countClick)
        {
            // The label shows stones held out of 10. The read needs me to be set, because the
            // local player's Player component supplies the counts.
            Text text = label_stonesNum.GetComponent<Text>();

            Player curP = me.GetComponent<Player>();
            UserActionBean actionBean = curP.actionBean;

            //curP.bean.stones已经获得宝石数量  actionBean.stones_click这一轮拿起的宝石数量  actionBean.stone_gold这一轮拿起的金子数量 
            int num = curP.bean.stones.allStoneNum();
            // With countClick, the stones picked this turn are added, plus one if a gold was
            // picked, e.g. 6 held plus 2 clicked plus gold shows 9/10. Without it, only the held
            // stones count.
            if (countClick)
            {
                num += actionBean.stones_click.Count;
                if (actionBean.stone_gold != null)
                {
                    num++;
                }
            }


            // The limit of 10 is fixed here and matches the threshold used for the return arrows.
            text.text = num + "/" + 10; //拥有的宝石数量
        }

        //展示玩家宝石超过10个后还回的箭头
        void showBackStoneArrow()
        {
            // Returns without touching the boxes when there is no local player, e.g. while
            // spectating.
            if (me == null)
            {
                return;
            }

            Player curP = me.GetComponent<Player>();
            // Above 10 held stones, an arrow shows on each stone box of a colour the player holds,
            // and is hidden on empty colours. At exactly 10 or fewer, all arrows are hidden.
            if (curP.bean.stones.allStoneNum() > 10) //玩家宝石是否超过10个
            {
                if (curP.bean.stones.white > 0)
                {
                    stoneBox_white.transform.GetChild(3).gameObject.SetActive(true);
                }
                else
                {
                    stoneBox_white.transform.GetChild(3).gameObject.SetActive(false);
                }

                if (curP.bean.stones.blue > 0)
                {
                    stoneBox_blue.transform.GetChild(3).gameObject.SetActive(true);
                }
                else
                {
                    stoneBox_blue.transform.GetChild(3).gameObject.SetActive(false);
                }

                if (curP.bean.stones.green > 0)
                {
                    stoneBox_green.transform.GetChild(3).gameObject.SetActive(true);
                }
                else
                {
                    stoneBox_green.transform.GetChild(3).gameObject.SetActive(false);
                }

                if (curP.bean.stones.red > 0)
                {
                    stoneBox_red.transform.GetChild(3).gameObject.SetActive(true);
                }
                else
                {
                    stoneBox_red.transform.GetChild(3).gameObject.SetActive(false);
                }

                if (curP.bean.stones.brown > 0)
                {
                    stoneBox_brown.transform.GetChild(3).gameObject.SetActive(true);
                }
                else
                {
                    stoneBox_brown.transform.GetChild(3).gameObject.SetActive(false);
                }

                if (curP.bean.stones.gold > 0)
                {
                    // The gold box's arrow is child 2, while the five colour boxes use child 3, so
                    // the gold box has one fewer child before its arrow.
                    stoneBox_gold.transform.GetChild(2).gameObject.SetActive(true);
                }
                else
                {
                    stoneBox_gold.transform.GetChild(2).gameObject.SetActive(false);
                }
            }
            else
            {
                stoneBox_white.transform.GetChild(3).gameObject.SetActive(false);
                stoneBox_blue.transform.GetChild(3).gameObject.SetActive(false);
                stoneBox_green.transform.GetChild(3).gameObject.SetActive(false);
                stoneBox_red.transform.GetChild(3).gameObject.SetActive(false);
                stoneBox_brown.transform.GetChild(3).gameObject.SetActive(false);
                stoneBox_gold.transform.GetChild(2).gameObject.SetActive(false);
            }
        }

        //列表中说话的人
        void RefreshSpeakerStatus()
        {
            // Each seat's speaking indicator, child 4, mirrors the speakStatus of the room member
            // with the same userid. A seat with no matching member keeps its previous state.
            if (players == null) return;

            //讲话的玩家列表
            List<RoomMemberData> speakList = NetManager.Instance().userData.roomMemberDataList;

            foreach (GameObject aPlayer in players)
            {
                foreach (RoomMemberData speaker in speakList)
                {
                    if (speaker.userid == aPlayer.GetComponent<Player>().bean.userid)
                    {
                        aPlayer.transform.GetChild(4).gameObject.SetActive(speaker.speakStatus);
                    }
                }
            }
        }

        //================================================玩家信息面板====================end
        public void btn_begSpeak_click()
        {
            // Voice is only used online. A spectator, with me null, gets a toast instead of
            // toggling the mic.
            if (GameRuleSetting.instance().mode != GameMode.Online)
            {
                return;
            }

            if (me == null)
            {
                ShowToast("你在旁观，不能发言");
                return;
            }

            //使用XLGVoice
            if (GVoiceController.Instance().SwitchMic())
            {
                // The return value of SwitchMic chooses the icon, so the button shows the state
                // the controller reports after toggling rather than one tracked here.
                btn_speak.GetComponent<Image>().sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/btnMicOn").GetComponent<SpriteRenderer>().sprite;
            }
            else
            {
                btn_speak.GetComponent<Image>().sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/btnMicOff").GetComponent<SpriteRenderer>().sprite;
            }
        }

        public void Btn_Listen_Click()
        {
            //使用XLGVoice
            if (GVoiceController.Instance().SwitchSpeaker())
            {
                // As with the mic, SwitchSpeaker's result picks the on or off icon. There is no
                // online-mode or spectator check, so listening can be toggled by anyone.
                btn_listen.GetComponent<Image>().sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/btnSpeakerOn").GetComponent<SpriteRenderer>().sprite;
            }
            else
            {
                btn_listen.GetComponent<Image>().sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/btnSpeakerOff").GetComponent<SpriteRenderer>().sprite;
            }
        }

        //点击用户打开礼物详情
        void clickPlayer(Player playerScript)
        {
            //1.检查是否开启
            if (!NetManager.Instance().systemConfigData.isOpenGame)
            {
            }

            // Gift details open only in online mode. The dialog is filled for the clicked player's
            // userid before the panel slides in.
            if (GameRuleSetting.instance().mode != GameMode.Online)
            {
                return;
            }

            GiftDlg giftDlg = view_sendGift.GetComponent<GiftDlg>();
            if (giftDlg != null)
            {
                giftDlg.ShowDialogGift(playerScript.bean.userid);
            }

            Transform panel = view_sendGift.transform.GetChild(0);

            // The panel is placed 646 units to the right of its laid-out position and tweened back
            // over AnimationTime. Its resting position therefore still comes from the scene
            // layout.
            Vector3 endPos = panel.transform.localPosition;
            Vector3 startPos = endPos;
            startPos.x += 646;


            panel.transform.localPosition = startPos;
            panel.transform.DOLocalMove(endPos, AnimationTime);
        }

        /// <summary>
        /// Linear search over the seats. It returns null when players is unset or no seated player
        /// has the userid, e.g. a spectator.
        /// </summary>
        Transform GetAimPositionFromUserId(int userId)
        {
            if (players != null)
            {
                foreach (GameObject aPlayer in players)
                {
                    if (aPlayer.GetComponent<Player>().bean.userid == userId)
                    {
                        return aPlayer.transform;
                    }
                }
            }
            return null;
        }

        public void PlaySendGift(ReceiveGiftData receiveGiftData)
        {
            // Plays only while the gift view is open. The animation starts from the seat of
            // targetuserid, and nothing plays if that user has no seat.
            if (view_sendGift.activeInHierarchy)
            {
                GiftDlg giftDlg = view_sendGift.GetComponent<GiftDlg>();
                if (giftDlg != null)
                {
                    Transform startPosition = GetAimPositionFromUserId(receiveGiftData.targetuserid);
                    if (startPosition != null)
                    {
                        giftDlg.StartStonesSendGiftAnim(startPosition.position, receiveGiftData.giftid);
                    }
                }
            }
        }

        public void PlayStonesGiftAnim(ReceiveGiftData receiveGiftData)
        {
            //动画
            Transform targetPos = GetAimPositionFromUserId(receiveGiftData.userid);
            // targetPos comes from userid and originPos from targetuserid. When both are seated
            // the animation runs between them. When only targetuserid is seated, watchPosition
            // stands in for the userid side. When targetuserid has no seat, nothing plays.
            Transform originPos = GetAimPositionFromUserId(receiveGiftData.targetuserid);

            if (targetPos != null && originPos != null)
            {
                GiftAnimUtil.Instance().PlayReceiveGiftAnim(targetPos.position, originPos.position, receiveGiftData.giftid);
            }

            //观战者打赏送礼
            if (targetPos == null && originPos != null)
            {
                GiftAnimUtil.Instance().PlayReceiveGiftAnim(watchPosition.transform.position, originPos.position, receiveGiftData.giftid);
            }
        }

        public void OnClick_Chat()
        {
            // The chat dialog is opened under the parent path that CommonFunc resolves for the
            // current scene.
            string path = CommonFunc.GetChatParentPathInScene();
            CommonFunc.ShowChatDlg(path);
        }
    }
}
