/*
 * Scratch state for one player's pending turn: clicked index, card, stones and position, plus
 * flags. It starts with index_click at -1 and empty lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stones
{
    public class UserActionBean
    {

        public int index_click = -1;
        public bool hasPost = false;
        public GameObject card_click;
        public List<GameObject> stones_click = new List<GameObject>();
        public List<GameObject> stones_pull = new List<GameObject>();
        public Vector3 position_click;
        public bool boxOpened = false;
        public bool isWanted = false;
        public GameObject stone_gold;
    }
}
