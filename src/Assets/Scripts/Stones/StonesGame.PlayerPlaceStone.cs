using UnityEngine;

namespace Stones
{
    public partial class StonesGame : AlvaraGameControl
    {
        /// <summary>
        /// 其他玩家拿卡（购买 action 1 / 预购 action 3）的选牌动画结束后：
        /// 付宝石（或拿金币）、卡牌入手、加分，与本地出牌同一流程（playerChoosed）。
        /// 选中的卡 cardid 已由 playerChooseCard 记录在 actionBean 中。
        /// </summary>
        private void PlayerPlaceStone(GameObject thePlayer, int cardid)
        {
            playerChoosed(thePlayer);
        }
    }
}
