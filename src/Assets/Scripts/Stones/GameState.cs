/*
 * Phases of a Stones game, from idle through player turns to the end.
 */
namespace Stones
{
    /// <summary>
    /// 游戏状态
    /// </summary>
    public enum GameState
    {
        Idle,
        Start,
        Wait,
        PlayerTurn,
        PullStones,
        ChooseNoble,
        End,
    }
}
