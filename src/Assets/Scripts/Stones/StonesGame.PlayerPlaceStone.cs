using UnityEngine;

namespace Stones
{
    public partial class StonesGame : AlvaraGameControl
    {
        /// <summary>
        /// 其他玩家出牌（action 1、2、3、4、7）的动画结束后：
        /// 付宝石或拿宝石（金币）、卡牌入手、加分，与本地出牌同一流程（playerChoosed）。
        /// 选中的卡 cardid 已由 playerChooseCard 记录在 actionBean 中。
        /// </summary>
        private void PlayerPlaceStone(GameObject thePlayer, int cardid)
        {
            playerChoosed(thePlayer);
        }
    }
}
