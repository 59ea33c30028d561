/*
 * Builds the Stones game's fixed data once, on the first instance() call. The data covers three
 * card levels made by rotating cost templates through the five colors, ten nobles, the two-player
 * rule and two tutorial positions serialized as SynData JSON. Card lists are ordered by color
 * first and template second, and GetCard and the tutorial builders depend on that order to pick
 * cards by level, color and template. The Random methods shuffle copies and leave the master lists
 * untouched.
 */
using System.Collections.Generic;
using LitJson;

namespace Stones
{
    /// <summary>
    /// 宝石游戏的本地数据：卡牌表、贵族表、2人规则、新手教学的牌局
    /// </summary>
    public class DataResources
    {
        // 颜色顺序：0白 1蓝 2绿 3红 4棕（fcolor = 颜色 + 1）
        // 同一等级每种颜色的卡牌用同一组模板，按颜色轮换：cost[(颜色 + k) % 5] = 模板[k]，模板最后一位是分数
        private static readonly int[][] level1Templates =
        {
            new[] { 0, 1, 1, 1, 1, 0 },
            new[] { 0, 1, 2, 1, 1, 0 },
            new[] { 0, 2, 2, 0, 1, 0 },
            new[] { 1, 0, 0, 3, 1, 0 },
            new[] { 0, 0, 2, 1, 0, 0 },
            new[] { 0, 2, 0, 2, 0, 0 },
            new[] { 0, 3, 0, 0, 0, 0 },
            new[] { 0, 0, 4, 0, 0, 1 },
        };
        /// <summary>
        /// Six templates give 30 level-2 cards; level 1 has 8 templates (40 cards) and level 3
        /// below has 4 (20 cards).
        /// </summary>
        private static readonly int[][] level2Templates =
        {
            new[] { 0, 0, 3, 2, 2, 1 },
            new[] { 2, 3, 0, 3, 0, 1 },
            new[] { 0, 0, 1, 4, 2, 2 },
            new[] { 0, 0, 0, 5, 3, 2 },
            new[] { 0, 0, 0, 5, 0, 2 },
            new[] { 6, 0, 0, 0, 0, 3 },
        };
        private static readonly int[][] level3Templates =
        {
            new[] { 0, 3, 3, 5, 3, 3 },
            new[] { 0, 0, 0, 0, 7, 4 },
            new[] { 3, 0, 0, 3, 6, 4 },
            new[] { 3, 0, 0, 0, 7, 5 },
        };

        /// <summary>
        /// Ids run 1–40 for level 1, 41–70 for level 2 and 71–90 for level 3, each list starting at
        /// the firstId the constructor passes.
        /// </summary>
        public List<CardBean> level1CardDatas = new List<CardBean>();
        public List<CardBean> level2CardDatas = new List<CardBean>();
        public List<CardBean> level3CardDatas = new List<CardBean>();
        public List<NobleCardBean> nobleDatas = new List<NobleCardBean>();

        // 2人局：每色宝石4个，金币5个，贵族3张
        public GameRuleItem player2Mode = new GameRuleItem()
        {
            num = 2, noble = 3, white = 4, blue = 4, green = 4, red = 4, brown = 4, gold = 5
        };

        // 新手教学的两个牌局（SynData JSON）：[0] 拿宝石、买牌、预购；[1] 折扣、金币、贵族、15分获胜
        public List<string> guideStrings = new List<string>();

        private static DataResources data;
        /// <summary>
        /// Created on the first call and shared afterwards; every table is built inside the private
        /// constructor.
        /// </summary>
        public static DataResources instance()
        {
            if (data == null)
            {
                data = new DataResources();
            }
            return data;
        }

        private DataResources()
        {
            // Example of the rotation: level 1 template 0 {0,1,1,1,1,0} for brown (color 4) writes
            // cost[4]=0 and cost[0..3]=1. The result is a brown card costing one each of white,
            // blue, green and red, worth 0 points.
            AddCards(level1CardDatas, 1, level1Templates, 1);
            AddCards(level2CardDatas, 2, level2Templates, 41);
            AddCards(level3CardDatas, 3, level3Templates, 71);
            // 贵族：相邻两色各4张，或相邻三色各3张，3分
            for (int color = 0; color < 5; color++)
            {
                // Nobles with ids 1–5 need 4 of one color and 4 of the next, wrapping around; e.g.
                // color 4 needs brown 4 and white 4.
                int[] need = new int[5];
                need[color] = 4;
                need[(color + 1) % 5] = 4;
                nobleDatas.Add(CreateNoble(nobleDatas.Count + 1, need));
            }
            for (int color = 0; color < 5; color++)
            {
                // Nobles with ids 6–10 follow, so list index 5 needs white, blue and green at 3
                // each; the tutorials pick nobles by these indexes.
                int[] need = new int[5];
                need[color] = 3;
                need[(color + 1) % 5] = 3;
                need[(color + 2) % 5] = 3;
                nobleDatas.Add(CreateNoble(nobleDatas.Count + 1, need));
            }
            guideStrings.Add(CreateGuideGame1());
            guideStrings.Add(CreateGuideGame2());
        }

        /// <summary>
        /// 打乱卡牌（返回新列表）
        /// </summary>
        public List<CardBean> RandomCardList(List<CardBean> src)
        {
            // Copies first, so the caller's list keeps its order.
            List<CardBean> result = new List<CardBean>(src);
            Shuffle(result);
            return result;
        }

        /// <summary>
        /// 打乱贵族（返回新列表）
        /// </summary>
        public List<NobleCardBean> RandomNobleList(List<NobleCardBean> src)
        {
            List<NobleCardBean> result = new List<NobleCardBean>(src);
            Shuffle(result);
            return result;
        }

        private static void Shuffle<T>(List<T> list)
        {
            // Fisher–Yates: Range with int arguments excludes its maximum, so j lies in 0..i. Each
            // position from the end swaps with one not yet fixed, e.g. for 3 items i=2 picks from
            // 0–2, then i=1 picks from 0–1.
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                T temp = list[i];
                list[i] = list[j];
                list[j] = temp;
            }
        }

        private static void AddCards(List<CardBean> list, int level, int[][] templates, int firstId)
        {
            for (int color = 0; color < 5; color++)
            {
                for (int t = 0; t < templates.Length; t++)
                {
                    int[] cost = new int[5];
                    for (int k = 0; k < 5; k++)
                    {
                        // The template's first five values fill cost rotated by color; its sixth
                        // value is not a cost and becomes the score.
                        cost[(color + k) % 5] = templates[t][k];
                    }
                    // The id uses the list's current size, so the list must be empty when AddCards
                    // starts for ids to begin at firstId.
                    list.Add(new CardBean()
                    {
                        id = firstId + list.Count,
                        level = level,
                        score = templates[t][5],
                        fcolor = color + 1,
                        white = cost[0],
                        blue = cost[1],
                        green = cost[2],
                        red = cost[3],
                        brown = cost[4],
                    });
                }
            }
        }

        private static NobleCardBean CreateNoble(int id, int[] need)
        {
            return new NobleCardBean()
            {
                id = id, score = 3, white = need[0], blue = need[1], green = need[2], red = need[3], brown = need[4]
            };
        }

        #region 新手教学牌局
        // 按 等级、颜色(0白..4棕)、模板序号 取卡
        private CardBean GetCard(int level, int color, int template)
        {
            switch (level)
            {
                // The index is color × template count + template, e.g. GetCard(1, 4, 0) is index
                // 32 of level 1.
                case 1: return level1CardDatas[color * level1Templates.Length + template];
                case 2: return level2CardDatas[color * level2Templates.Length + template];
                // Any level other than 1 or 2 reads level 3.
                default: return level3CardDatas[color * level3Templates.Length + template];
            }
        }

        /// <summary>
        /// 教学1：我（0号座）有1红；拿白蓝绿后可买8号位的棕卡（白蓝绿红各1），9号位的蓝卡（3绿）只能预购
        /// </summary>
        private string CreateGuideGame1()
        {
            PlayerData me = new PlayerData() { userid = 0, seatnum = 0 };
            me.chips.red = 1;
            PlayerData robot = new PlayerData() { userid = 10001, seatnum = 1 };
            robot.chips.brown = 1;

            // Twelve face-up cards, four per level from level 3 down. Index 9, GetCard(1, 1, 6),
            // is template {0,3,0,0,0,0} rotated for blue, which puts the 3 on green.
            CardBean[] front =
            {
                GetCard(3, 0, 0), GetCard(3, 2, 1), GetCard(3, 3, 2), GetCard(3, 4, 3),
                GetCard(2, 1, 0), GetCard(2, 3, 1), GetCard(2, 0, 4), GetCard(2, 2, 2),
                GetCard(1, 4, 0), GetCard(1, 1, 6), GetCard(1, 3, 5), GetCard(1, 0, 4),
            };
            // Table chips are the two-player 4 per color minus what the players hold: my 1 red and
            // the robot's 1 brown leave 3 red and 3 brown.
            StonesBean chips = new StonesBean() { white = 4, blue = 4, green = 4, red = 3, brown = 3, gold = 5 };
            // Nobles are list indexes: 0 needs white and blue 4, 1 needs blue and green 4, and 7
            // needs green, red and brown 3.
            return CreateGuideGame(front, chips, new[] { 0, 1, 7 }, me, robot);
        }

        /// <summary>
        /// 教学2：我11分（白3 蓝4 绿2 红1），4号位的棕卡（蓝3 绿2 红2，1分）需用金币补1红；
        /// 再买9号位的白卡（蓝绿红棕各1，用折扣免费）后白4蓝4，得到贵族（3分）共15分，游戏结束
        /// </summary>
        private string CreateGuideGame2()
        {
            // The score is set directly, not summed, and it matches the bought cards' points: 2
            // (level-2 white) + 1 + 2 + 4 (blue cards) + 2 (level-2 red) = 11.
            PlayerData me = new PlayerData() { userid = 0, seatnum = 0, score = 11 };
            me.white.AddRange(new[] { GetCard(1, 0, 1), GetCard(1, 0, 2), GetCard(2, 0, 2) });
            me.blue.AddRange(new[] { GetCard(1, 1, 0), GetCard(1, 1, 7), GetCard(2, 1, 3), GetCard(3, 1, 1) });
            me.green.AddRange(new[] { GetCard(1, 2, 1), GetCard(1, 2, 2) });
            me.red.Add(GetCard(2, 3, 4));
            me.chips.white = 1;
            me.chips.green = 1;
            me.chips.gold = 1;

            // The robot's 6 likewise equals its cards' points: 1 (red) + 1 (brown) + 1 (green) + 3
            // (level-3 white).
            PlayerData robot = new PlayerData() { userid = 10001, seatnum = 1, score = 6 };
            robot.red.AddRange(new[] { GetCard(1, 3, 0), GetCard(1, 3, 7) });
            robot.brown.AddRange(new[] { GetCard(1, 4, 1), GetCard(2, 4, 1) });
            robot.green.Add(GetCard(2, 2, 0));
            robot.white.Add(GetCard(3, 0, 0));
            robot.chips.blue = 2;
            robot.chips.red = 1;
            robot.chips.brown = 2;

            // Index 4, GetCard(2, 4, 0), rotates template {0,0,3,2,2,1} to blue 3, green 2 and red
            // 2 for brown. Against my bonuses of blue 4, green 2 and red 1 it still lacks 1 red,
            // which the single gold covers.
            CardBean[] front =
            {
                GetCard(3, 1, 0), GetCard(3, 2, 1), GetCard(3, 3, 2), GetCard(3, 4, 3),
                GetCard(2, 4, 0), GetCard(2, 3, 1), GetCard(2, 0, 4), GetCard(2, 2, 2),
                GetCard(1, 4, 5), GetCard(1, 0, 0), GetCard(1, 3, 5), GetCard(1, 2, 4),
            };
            // Table chips again equal 4 per color and 5 gold minus the players' holdings, e.g.
            // white 4 − my 1 = 3 and blue 4 − the robot's 2 = 2.
            StonesBean chips = new StonesBean() { white = 3, blue = 2, green = 3, red = 3, brown = 2, gold = 4 };
            // Noble index 0 needs white and blue 4 each, which the second purchase completes.
            return CreateGuideGame(front, chips, new[] { 0, 2, 5 }, me, robot);
        }

        private string CreateGuideGame(CardBean[] front, StonesBean chips, int[] nobles, PlayerData me, PlayerData robot)
        {
            // Every card on the table or already bought is excluded from the decks; GetCard hands
            // back the same instances stored in the level lists, so Contains finds them.
            List<CardBean> used = new List<CardBean>(front);
            foreach (PlayerData p in new[] { me, robot })
            {
                used.AddRange(p.white);
                used.AddRange(p.blue);
                used.AddRange(p.green);
                used.AddRange(p.red);
                used.AddRange(p.brown);
            }
            // FindAll keeps table order, so the decks are not shuffled. In the first tutorial only
            // the 12 face-up cards are used, so the decks hold 36, 26 and 16 cards.
            GameData game = new GameData()
            {
                cardList = new CardsData()
                {
                    levelOne = level1CardDatas.FindAll(c => !used.Contains(c)),
                    levelTwo = level2CardDatas.FindAll(c => !used.Contains(c)),
                    levelThree = level3CardDatas.FindAll(c => !used.Contains(c)),
                },
                nobleList = new List<NobleCardBean>(),
                frontCard = new List<CardBean>(front),
                chips = chips,
            };
            foreach (int n in nobles)
            {
                game.nobleList.Add(nobleDatas[n]);
            }
            // The position is a pick-card turn (code 8) whose acting player and first seat are
            // both me at seat 0.
            SynData syn = new SynData()
            {
                game = game,
                players = new List<PlayerData>() { me, robot },
                player = new PlayerBean() { userid = me.userid, seatnum = me.seatnum },
                action = (int)ReceiveMessageType.MessageType_PRO_PICKCARD,
                firstseat = me.seatnum,
                userid = me.userid,
            };
            return JsonMapper.ToJson(syn);
        }
        #endregion
    }
}
