/*
 * Sets up a new match: it seats the players, shuffles the three card decks, fills the stone bank
 * from the rule settings, picks the nobles, then builds the table pieces in a timed sequence.
 * StartSingleGame fills the shared fields (cardBeans1–3, stoneBeans, nobleBeans, meSeat,
 * animated), and the methods it schedules with Invoke read them later, so those fields must be set
 * before the delayed calls fire. initStoneCards builds a stack of face-down objects for each deck
 * level and hands them to initStoneCardsData, which binds each one to its card data and tap
 * handlers by list index. initStones builds the six stone piles, initShowNobles builds the noble
 * tiles, and initShowCards runs addCard for twelve slots. RefreshplayerState copies one player
 * record onto its seat and picks the seat art and avatar according to the game mode.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;
using System;
using System.Linq;
namespace Stones
{
    public partial class StonesGame : AlvaraGameControl
    {
        /// <summary>
        /// Entry point for starting a match; the seat setup runs at once, and the table is built
        /// over the next few seconds by the Invoke calls at the end.
        /// </summary>
        void StartSingleGame()
        {
			state = GameState.Start;
			dateStart = DateTime.Now;
			// Integer Random.Range excludes its upper bound, so the local seat falls in 0..num-1
			// and always matches one iteration of the loop below.
			meSeat = UnityEngine.Random.Range(0,GameRuleSetting.instance().gameRule.num);
            // Seats are filled here only in AI mode; in other modes nothing in this method calls
            // RefreshplayerState.
            if (GameRuleSetting.instance().mode == GameMode.AI)
            {
	            for (int i = 0; i < GameRuleSetting.instance().gameRule.num; i++)
	            {
		            if (i == meSeat)
		            {
			            PlayerBean b = new PlayerBean()
			            {
				            userid = NetManager.Instance().userData.userid,
				            nickname = NetManager.Instance().userData.nickname,
				            isonline = true, isready = true,
				            iconurl = NetManager.Instance().userData.iconurl,
				            seatnum = i,
				            isvip = NetManager.Instance().userData.isvip,
			            };
			            RefreshplayerState(b);
		            }
		            else
		            {
			            // Computer players get synthetic ids 10000 + 1 + i, so seat 2 gives 10003,
			            // plus a nickname numbered 1 + i and an empty icon url.
			            PlayerBean b = new PlayerBean()
			            {
				            userid = 10000 + 1 + i,
				            nickname = "机器人" + (1 + i) + "号",
				            isonline = true, isready = true,
				            iconurl = string.Empty,
				            seatnum = i

			            };
			            RefreshplayerState(b);
		            }
	            } 
            }

			// Each level's card data is shuffled separately by RandomCardList; initStoneCards
			// later creates one object per entry of these lists.
			cardBeans3 = DataResources.instance().RandomCardList(DataResources.instance().level3CardDatas);
			cardBeans2 = DataResources.instance().RandomCardList(DataResources.instance().level2CardDatas);
			cardBeans1 = DataResources.instance().RandomCardList(DataResources.instance().level1CardDatas);
			// The bank starts with exactly the per-color counts from the current rule; initStones
			// creates one stone object per unit of these counts.
			stoneBeans = new StonesBean()
			{
				white = GameRuleSetting.instance().gameRule.white,
				blue = GameRuleSetting.instance().gameRule.blue,
				green = GameRuleSetting.instance().gameRule.green,
				red = GameRuleSetting.instance().gameRule.red,
				brown = GameRuleSetting.instance().gameRule.brown,
				gold = GameRuleSetting.instance().gameRule.gold
			};
			// The shuffled noble list is cut to its first gameRule.noble entries; List.GetRange
			// throws ArgumentException if the list holds fewer nobles than that count.
			nobleBeans = DataResources.instance().RandomNobleList(DataResources.instance().nobleDatas).GetRange(0,GameRuleSetting.instance().gameRule.noble);
			// With animated set, the init methods start each piece at z = -1000 and tween it to 0,
			// which gives the drop-in effect.
			animated = true;
			audioPlayer.playSound(audioPlayer.sounds[0]);
            // Invoke finds these methods by name, so renaming one breaks the schedule without a
            // compile error. Stones come at 1.5 s, nobles at 2.2 s, face-up cards at 2.5 s and the
            // first turn at 3.5 s; the decks come after AnimationTime.
            Invoke("initStoneCards", AnimationTime);
            Invoke("initStones", 1.5f);
            Invoke("initShowNobles", 2.2f);
            Invoke("initShowCards", 2.5f);
            Invoke("startTurn", 3.5f);
        }
      
        /// <summary>
        /// Copies the incoming record onto the Player component of the seat at bean.seatnum, then
        /// updates the seat's name, VIP badge, avatar and seat frame. bean.seatnum must be a valid
        /// index into players.
        /// </summary>
        void RefreshplayerState(PlayerBean bean)
        {
            GameObject playerObj = players[bean.seatnum];
            Player player = playerObj.GetComponent<Player>();
            player.bean.nickname = bean.nickname;
            player.bean.iconurl = bean.iconurl;
            player.bean.userid = bean.userid;
            player.bean.isready = bean.isready;
            player.bean.isonline = bean.isonline;
            player.bean.seatnum = bean.seatnum;
            player.bean.isvip = bean.isvip;

            // The nickname label and the VIP badge sit at a fixed child path under the player
            // prefab, so reordering the prefab's children breaks these lookups.
            Text nickname = playerObj.transform.GetChild(2).GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>();
            nickname.text = player.bean.nickname;
            playerObj.transform.GetChild(2).GetChild(0).GetChild(2).GetChild(1).gameObject.SetActive(player.bean.isvip);

            // AI mode: the local seat gets the own-seat frame and a downloaded avatar, and every
            // other seat gets the robot avatar. Frame names are 1-based, so seat 0 loads
            // "ownSeat1" or "seat1".
            if (GameRuleSetting.instance().mode == GameMode.AI)
            {
	            
	                GameObject headimg = playerObj.transform.GetChild(2).GetChild(0).GetChild(0).gameObject;
		            GameObject head = playerObj.transform.GetChild(2).gameObject;
	                Image sprite = head.transform.GetChild(3).GetComponent<Image>();
	                if (bean.seatnum == meSeat)
	                {
		                sprite.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/ownSeat" + (bean.seatnum + 1))
			                .GetComponent<SpriteRenderer>().sprite;
		                // me records the local player's seat object for the rest of the class;
		                // here meSeat has already been chosen, so only me is set.
		                me = playerObj;
		                AsyncImageDownload ad = headimg.GetComponent<AsyncImageDownload>();
		                ad.SetAsyncImage(player.bean.iconurl, headimg.GetComponent<Image>());
	                }
		            else
		            {
			            headimg.GetComponent<UnityEngine.UI.Image>().sprite =  Resources.Load<GameObject>("Prefabs/Stones/Image/robort")
				            .GetComponent<SpriteRenderer>().sprite;
			            sprite.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/seat" + (bean.seatnum + 1))
				            .GetComponent<SpriteRenderer>().sprite;
		            }
            }
            else if (GameRuleSetting.instance().mode == GameMode.Online || GameRuleSetting.instance().mode == GameMode.History)
            {
            
	                GameObject headimg = playerObj.transform.GetChild(2).GetChild(0).GetChild(0).gameObject;
	                AsyncImageDownload ad = headimg.GetComponent<AsyncImageDownload>();
	                ad.SetAsyncImage(player.bean.iconurl, headimg.GetComponent<Image>());

	                GameObject head = playerObj.transform.GetChild(2).gameObject;
	                Image sprite = head.transform.GetChild(3).GetComponent<Image>();
	                GameObject outline = playerObj.transform.GetChild(5).gameObject;
	                // The offline outline is hidden first, so a later refresh for a player who
	                // came back online clears the outline from an earlier offline state.
	                outline.SetActive(false);
	                if (bean.isonline)
	                {
		                sprite.color = Color.white;
		                
	                }
	                else
	                {
		                // An offline player's frame is tinted gray and outlined; an online
		                // player's frame is reset to white.
		                sprite.color = Color.gray;
		                outline.SetActive(true);
	                }
	                if(bean.userid == NetManager.Instance().userData.userid)
	                {
		                sprite.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/ownSeat" + (bean.seatnum + 1)).GetComponent<SpriteRenderer>().sprite;
		                me = playerObj;
		                // In these modes the server-assigned seat is what sets meSeat, so it
		                // overwrites any earlier value.
		                meSeat = bean.seatnum;
	                }else{
		                sprite.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/seat" + (bean.seatnum + 1)).GetComponent<SpriteRenderer>().sprite;
	                }
            }
            else if (GameRuleSetting.instance().mode == GameMode.Guide)
            {
	            
	                GameObject headimg = playerObj.transform.GetChild(2).GetChild(0).GetChild(0).gameObject;
	                GameObject head = playerObj.transform.GetChild(2).gameObject;
	                Image sprite = head.transform.GetChild(3).GetComponent<Image>();
	                if(bean.userid == NetManager.Instance().userData.userid)
	                {
		                sprite.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/ownSeat" + (bean.seatnum + 1)).GetComponent<SpriteRenderer>().sprite;
		                me = playerObj;
		                meSeat = bean.seatnum;
		                AsyncImageDownload ad = headimg.GetComponent<AsyncImageDownload>();
		                ad.SetAsyncImage(player.bean.iconurl, headimg.GetComponent<Image>());
	                }
	                else
	                {
		                sprite.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/seat" + (bean.seatnum + 1)).GetComponent<SpriteRenderer>().sprite; 
	                }
            }
        }

	    /// <summary>
	    /// Builds the face-down deck stack for level 3, then level 2, then level 1, each under its
	    /// own desk marker (children 12, 13 and 14 of cardGroup). The three loops share the same
	    /// layout and animation rules.
	    /// </summary>
	    void initStoneCards()
		{
			level3Cards = new List<GameObject>();
			var showDesk = cardGroup.transform.GetChild(12);
			for (int i = 0; i < cardBeans3.Count; i++)
			{
				GameObject card = Instantiate(Resources.Load("Prefabs/Stones/cards") as GameObject);
				Image image = card.GetComponent<Image>();
				image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/cards3")
					.GetComponent<SpriteRenderer>().sprite;
				level3Cards.Add(card);
				// Layout relative to the desk: x - 34 + i and y + 9, so each card sits one unit to
				// the right of the one before. The last card also moves 4 right and 4 down. With 5
				// cards, card 0 is at (x-34, y+9) and card 4 at (x-26, y+5).
				var position = showDesk.transform.localPosition;
				if (i == cardBeans3.Count - 1)
				{
					position.y -= 4;
					position.x += 4;
				}
				position.x -= 34;
				position.x += i;
				position.y += 9;
				if (animated)
				{
					position.z = -1000;
				}
				if (animated)
				{
					// While it tweens, the card is parented to this object. On completion it moves
					// to showCardsLayer with worldPositionStays true, so it keeps its on-screen
					// spot.
					card.transform.SetParent(this.transform, false);
					// The duration is AnimationTime_Init * i, so card 0 arrives at once and each
					// later card takes longer, which makes the stack land in a cascade.
					card.transform.DOLocalMoveZ(0, AnimationTime_Init * i, false).onComplete = () =>
					{
						card.transform.SetParent(showCardsLayer.transform, true);
					};
				}
				else
				{
					card.transform.SetParent(showCardsLayer.transform, false);
				}
				// The position is set after parenting, so it is local to this object when animated
				// and local to showCardsLayer otherwise.
				card.transform.localPosition = position;
			}
			level2Cards = new List<GameObject>();
			var showDesk2 = cardGroup.transform.GetChild(13);
			for (int i = 0; i < cardBeans2.Count; i++)
			{
				GameObject card = Instantiate(Resources.Load("Prefabs/Stones/cards") as GameObject);
				Image image = card.GetComponent<Image>();
				image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/cards2")
					.GetComponent<SpriteRenderer>().sprite;
				level2Cards.Add(card);
				var position = showDesk2.transform.localPosition;
				if (i == cardBeans2.Count - 1)
				{
					position.y -= 4;
					position.x += 4;
				}
				position.x -= 34;
				position.x += i;
				position.y += 9;
				if (animated)
				{
					position.z = -1000;
				}
				if (animated)
				{
					card.transform.SetParent(this.transform, false);
					card.transform.DOLocalMoveZ(0, AnimationTime_Init * i, false).onComplete = () =>
					{
						card.transform.SetParent(showCardsLayer.transform, true);
					};
				}
				else
				{
					card.transform.SetParent(showCardsLayer.transform, false);
				}
				card.transform.localPosition = position;
			}
			level1Cards = new List<GameObject>();
			var showDesk1 = cardGroup.transform.GetChild(14);
			for (int i = 0; i < cardBeans1.Count; i++)
			{
				GameObject card = Instantiate(Resources.Load("Prefabs/Stones/cards") as GameObject);
				Image image = card.GetComponent<Image>();
				image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/cards1")
					.GetComponent<SpriteRenderer>().sprite;
				level1Cards.Add(card);
				var position = showDesk1.transform.localPosition;
				if (i == cardBeans1.Count - 1)
				{
					position.y -= 4;
					position.x += 4;
				}
				position.x -= 34;
				position.x += i;
				position.y += 9;
				if (animated)
				{
					position.z = -1000;
				}
				if (animated)
				{
					card.transform.SetParent(this.transform, false);
					card.transform.DOLocalMoveZ(0, AnimationTime_Init * i, false).onComplete = () =>
					{
						card.transform.SetParent(showCardsLayer.transform, true);
					};
				}
				else
				{
					card.transform.SetParent(showCardsLayer.transform, false);
				}
				card.transform.localPosition = position;
			}
			// Data is bound only after all three lists exist, because initStoneCardsData pairs
			// each data entry with the object at the same index.
			initStoneCardsData(cardBeans3, cardBeans2, cardBeans1);
		}
        /// <summary>
        /// Pairs cardsN[i] with levelNCards[i] for each level, so each object list must be at least
        /// as long as its data list. The click handler is assigned and replaces any earlier one,
        /// while longTapCard is added with +=, so each call adds another long-tap subscription.
        /// </summary>
        void initStoneCardsData(List<CardBean> cards3,List<CardBean> cards2,List<CardBean> cards1) 
		{
			for (int i = 0; i < cards3.Count; i++)
			{
				var bean = cards3[i];
				var cardObj = level3Cards[i];
				Card card = cardObj.GetComponent<Card>();
				card.bean = bean;
				card.clickCallBack = clickCard;
				card.longTapCallBack += longTapCard;
			}
	        for (int i = 0; i < cards2.Count; i++)
	        {
		        var bean = cards2[i];
		        var cardObj = level2Cards[i];
		        Card card = cardObj.GetComponent<Card>();
		        card.bean = bean;
		        card.clickCallBack = clickCard;
		        card.longTapCallBack += longTapCard;
	        }
	        for (int i = 0; i < cards1.Count; i++)
	        {
		        var bean = cards1[i];
		        var cardObj = level1Cards[i];
		        Card card = cardObj.GetComponent<Card>();
		        card.bean = bean;
		        card.clickCallBack = clickCard;
		        card.longTapCallBack += longTapCard;
	        }
		}
        /// <summary>
        /// Builds one pile per color under desk children 15–20. Each Stone stores that desk index
        /// as its index, which is how a click tells clickStone which pile it came from.
        /// </summary>
        void initStones()
        {
           
            whiteStones = new List<GameObject>();
            var showDesk = cardGroup.transform.GetChild(15);
            for (int i = 0; i < stoneBeans.white; i++)
            {
                GameObject stone = Instantiate(Resources.Load("Prefabs/Stones/stone") as GameObject);
                Image image = stone.GetComponent<Image>();
                image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/whiteStone")
                .GetComponent<SpriteRenderer>().sprite;
                Stone theStone = stone.GetComponent<Stone>();
                theStone.index = 15;
                theStone.clickCallBack = clickStone;
                stone.transform.GetChild(0).GetComponent<DeleteStone>().clickCallBack = clickDeleteStone;
                whiteStones.Add(stone);
				// ChangeStonePosition fans the stones out diagonally from the desk position; see
				// the example there.
				var position = ChangeStonePosition(showDesk.localPosition,i);
				if(animated){
					position.z = -1000;
				}
				stone.transform.SetParent(stonesLayer.transform, false);
				stone.transform.localPosition = position;	
				if(animated){
					// A stone's drop time grows with its place in the pile, 0.06 s * i, so stone 0
					// lands at once and stone 4 takes 0.24 s.
					stone.transform.DOLocalMoveZ(0,0.06f*i,false);
				}
				// The counter refresh runs once per stone created for the pile; when a color's
				// count is 0 the loop body never runs, and this call is skipped for that pile.
				showStonesNum(15);
			}
			
			blueStones = new List<GameObject>();
			showDesk = cardGroup.transform.GetChild(16);
			for (int i = 0; i < stoneBeans.blue; i++)
			{
				GameObject stone = Instantiate(Resources.Load("Prefabs/Stones/stone") as GameObject);
				Image image = stone.GetComponent<Image>();
				image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/blueStone")
                .GetComponent<SpriteRenderer>().sprite;
                Stone theStone = stone.GetComponent<Stone>();
                theStone.index = 16;
                theStone.clickCallBack = clickStone;
                stone.transform.GetChild(0).GetComponent<DeleteStone>().clickCallBack = clickDeleteStone;
				blueStones.Add(stone);
				var position = ChangeStonePosition(showDesk.localPosition,i);
				if(animated){
					position.z = -1000;
				}
				stone.transform.SetParent(stonesLayer.transform, false);
				stone.transform.localPosition = position;	
				if(animated){
					stone.transform.DOLocalMoveZ(0,0.06f*i,false);
				}
				showStonesNum(16);
			}
			
			showDesk = cardGroup.transform.GetChild(17);
            greenStones = new List<GameObject>();
			for (int i = 0; i < stoneBeans.green; i++)
			{
				GameObject stone = Instantiate(Resources.Load("Prefabs/Stones/stone")) as GameObject;
				Image image = stone.GetComponent<Image>();
				image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/greenStone")
                .GetComponent<SpriteRenderer>().sprite;
                Stone theStone = stone.GetComponent<Stone>();
                theStone.index = 17;
                theStone.clickCallBack = clickStone;
                stone.transform.GetChild(0).GetComponent<DeleteStone>().clickCallBack = clickDeleteStone;
				greenStones.Add(stone);
				var position = ChangeStonePosition(showDesk.localPosition,i);
				if(animated){
					position.z = -1000;
				}
				stone.transform.SetParent(stonesLayer.transform, false);
				stone.transform.localPosition = position;	
				if(animated){
					stone.transform.DOLocalMoveZ(0,0.06f*i,false);
				}
				showStonesNum(17);
			}
			
			showDesk = cardGroup.transform.GetChild(18);
			redStones = new List<GameObject>();
			for (int i = 0; i < stoneBeans.red; i++)
			{
				GameObject stone = Instantiate(Resources.Load("Prefabs/Stones/stone") as GameObject);
				Image image = stone.GetComponent<Image>();
				image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/redStone")
                .GetComponent<SpriteRenderer>().sprite;
                Stone theStone = stone.GetComponent<Stone>();
                theStone.index = 18;
                theStone.clickCallBack = clickStone;
                stone.transform.GetChild(0).GetComponent<DeleteStone>().clickCallBack = clickDeleteStone;
				redStones.Add(stone);
				var position = ChangeStonePosition(showDesk.localPosition,i);
				if(animated){
					position.z = -1000;
				}
				stone.transform.SetParent(stonesLayer.transform, false);
				stone.transform.localPosition = position;	
				if(animated){
					stone.transform.DOLocalMoveZ(0,0.06f*i,false);
				}
				showStonesNum(18);
			}
			
			showDesk = cardGroup.transform.GetChild(19);
			brownStones = new List<GameObject>();
			for (int i = 0; i < stoneBeans.brown; i++)
			{
				GameObject stone = Instantiate(Resources.Load("Prefabs/Stones/stone")) as GameObject;
				Image image = stone.GetComponent<Image>();
				image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/brownStone")
                .GetComponent<SpriteRenderer>().sprite;
                Stone theStone = stone.GetComponent<Stone>();
                theStone.index = 19;
                theStone.clickCallBack = clickStone;
                stone.transform.GetChild(0).GetComponent<DeleteStone>().clickCallBack = clickDeleteStone;
				brownStones.Add(stone);
				var position = ChangeStonePosition(showDesk.localPosition,i);
				if(animated){
					position.z = -1000;
				}
				stone.transform.SetParent(stonesLayer.transform, false);
				stone.transform.localPosition = position;	
				if(animated){
					stone.transform.DOLocalMoveZ(0,0.06f*i,false);
				}
				showStonesNum(19);
			}
			
			showDesk = cardGroup.transform.GetChild(20);
			goldStones = new List<GameObject>();
			// Gold stones are built like the others, except that only the Stone click handler is
			// assigned here.
			for (int i = 0; i < stoneBeans.gold; i++)
			{
				GameObject stone = Instantiate(Resources.Load("Prefabs/Stones/stone") as GameObject);
				Image image = stone.GetComponent<Image>();
				image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/yellowStone")
                .GetComponent<SpriteRenderer>().sprite;
                Stone theStone = stone.GetComponent<Stone>();
                theStone.index = 20;
                theStone.clickCallBack = clickStone;
				goldStones.Add(stone);
				var position = ChangeStonePosition(showDesk.localPosition,i);
				if(animated){
					position.z = -1000;
				}
				stone.transform.SetParent(stonesLayer.transform, false);
				stone.transform.localPosition = position;	
				if(animated){
					stone.transform.DOLocalMoveZ(0,0.06f*i,false);
				}
				showStonesNum(20);
			}
		
        }

        /// <summary>
        /// Shifts a stone 3 right and 1 up per index, starting 5 below the desk: index 0 gives (x,
        /// y-5), index 2 gives (x+6, y-3) and index 5 gives (x+15, y).
        /// </summary>
        Vector3 ChangeStonePosition(Vector3 thePosition, int theIndex)
        {
           thePosition.x +=  3 * theIndex;
            thePosition.y -= 5 - theIndex;
            return thePosition;
        } 

        /// <summary>
        /// Builds one tile per selected noble under desk children 21 and up, shows its score badge
        /// and requirements, and wires ClickNoble.
        /// </summary>
        void initShowNobles()
        {
            if(nobleBeans == null)
            {
                return;
            }
            // The array matches nobleBeans in length; a null entry in the list leaves its slot
            // null, and the desk index for that slot is skipped.
            showNobles = new GameObject[nobleBeans.Count];
            for (int i = 0; i < nobleBeans.Count; i++)
            {
                var nobleCard = nobleBeans[i];
                if(nobleCard != null)
                {
                    GameObject noble = Instantiate(Resources.Load("Prefabs/Stones/noble") as GameObject);
                    Image image = noble.GetComponent<Image>();
                    // The tile background is chosen by noble id, and the score badge by the score
                    // value in the sprite name.
                    image.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_noble" + nobleCard.id)
                    .GetComponent<SpriteRenderer>().sprite;
                    if(nobleCard.score > 0)
                    {
                        var score = noble.transform.GetChild(0);
                        score.gameObject.SetActive(true);
                        Image score_img = score.GetComponent<Image>();
                        score_img.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/num"+nobleCard.score + "_stone")
                                            .GetComponent<SpriteRenderer>().sprite;                   
                    }
                    Transform needPosition = null;
                    Transform stoneImage = null;
                    Transform stoneNum = null;
                    //  白 蓝 绿 红 棕
                    var nobleCardNum = new int[]{nobleCard.white, nobleCard.blue, nobleCard.green, nobleCard.red, nobleCard.brown};
                    // Requirement slots start at child 1 because child 0 is the score badge. Only
                    // nonzero colors take a slot, so the slots fill from the first one with no
                    // gaps: a noble needing 3 blue and 4 red shows blue in child 1 and red in
                    // child 2.
                    var needIndex = 1;
                    for (int j = 0; j < nobleCardNum.Length; j++)
                    {
                        var num = nobleCardNum[j];
                        if(num > 0)
                        {
                            needPosition = noble.transform.GetChild(needIndex);
                            needPosition.gameObject.SetActive(true);
                            stoneImage = needPosition.GetChild(0);
                            stoneNum = needPosition.GetChild(1);
                            var stoneCN = stoneNum.GetComponent<Text>();
                            stoneCN.text = num.ToString();
                            var stoneImg = stoneImage.GetComponent<Image>();
                            // j follows the white, blue, green, red, brown order of nobleCardNum
                            // and picks the matching background and text color; gold never appears
                            // as a requirement.
                            switch (j)
                            {
                                case 0:
                                    stoneImg.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_whiteCardNum").GetComponent<SpriteRenderer>().sprite;
                                    stoneCN.color = CommonFunc.HexToColor("717171FF");
                                    break;
                                case 1:
                                     stoneImg.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_blueCardNum").GetComponent<SpriteRenderer>().sprite;
                                    stoneCN.color = CommonFunc.HexToColor("AEFCFFFF");
                                    break;
                                case 2:
                                    stoneImg.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_greenCardNum").GetComponent<SpriteRenderer>().sprite;
                                    stoneCN.color = CommonFunc.HexToColor("E3FFBCFF");
                                    break;
                                case 3:
                                    stoneImg.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_redCardNum").GetComponent<SpriteRenderer>().sprite;
                                    stoneCN.color = CommonFunc.HexToColor("FFD7B6FF");
                                    break;
                                case 4:
                                    stoneImg.sprite = Resources.Load<GameObject>("Prefabs/Stones/Image/bg_brownCardNum").GetComponent<SpriteRenderer>().sprite;
                                    stoneCN.color = CommonFunc.HexToColor("FFB866FF");
                                    break;
                            }
                            needIndex ++;
                        }
                    }
                    Noble theNoble = noble.GetComponent<Noble>();
                    theNoble.bean = nobleCard;
                    // index is the tile's place in showNobles, so ClickNoble can map a tapped tile
                    // back to its slot.
                    theNoble.index = i;
                    theNoble.clickCallBack = ClickNoble;
                    showNobles[i] = noble;
                    // Noble desks follow right after the six stone desks (15–20), so noble i sits
                    // at child i + 21.
                    var showDesk = cardGroup.transform.GetChild(i + 21);
                    noble.transform.SetParent(stonesLayer.transform, false);
                    noble.transform.localPosition = showDesk.localPosition;
                    if (animated)
                    {
                        // Plays a short pulse, scaling up to 1.1 and back to 1, each step lasting
                        // AnimationTime.
                        DOTween.Sequence().Append(noble.transform.DOScale(1.1f, AnimationTime)).Append(noble.transform.DOScale(1f, AnimationTime));
                    }
                }
            }
        }

        /// <summary>
        /// Resets showCards to a fresh twelve-element array, then calls addCard once for each slot
        /// index 0–11.
        /// </summary>
        void initShowCards()
        {
           
            showCards = new GameObject[12];
            for (int i = 0; i < 12; i++)
            {
                addCard(i);
            }
           
        }

    }
}
