/*
 * Lazy single shared instance holding the chosen game mode, rule row and room; gameRule starts as
 * DataResources' two-player rule when instance() first runs.
 */
using UnityEngine;
namespace Stones
{
    public class GameRuleSetting
    {
        public GameMode mode = GameMode.Guide;

        public GameRuleItem gameRule = DataResources.instance().player2Mode;

        public RoomBean room;

        private static GameRuleSetting setting;
        public static GameRuleSetting instance()
        {
            if (setting == null)
            {
                setting = new GameRuleSetting();
            }
            return setting;
        }
    }
}
