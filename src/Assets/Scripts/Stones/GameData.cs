/*
 * Serializable containers for a game setup: purchasable cards in three levels, nobles, starting
 * rules for 2, 3 or 4 players, the face-up cards and the chip pool. SynData.game carries one
 * instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stones
{
    [System.Serializable]
    public class GameData
    {
        public CardsData cardList;
        public List<NobleCardBean> nobleList;
        public GameRulesData gameRule;
        public List<CardBean> frontCard;
        public StonesBean chips;
    }

    [System.Serializable]
    public class CardsData
    {
        public List<CardBean> levelOne;
        public List<CardBean> levelTwo;
        public List<CardBean> levelThree;
    }

    [System.Serializable]
    public class GameRulesData
    {
        public GameRuleItem player2;
        public GameRuleItem player3;
        public GameRuleItem player4;
    }
}
