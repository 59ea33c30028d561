/// <summary>
/// 游戏ID（userData.gameid），名字即游戏场景名
/// </summary>
public enum GameType
{
    /// <summary>
    /// Values start at 1, so zero has no named member here.
    /// </summary>
    Carcassonne = 1,
    Manila = 2,
    Stones = 3,
    Bricks = 4,
    CatanIsland = 5,
    MrJack = 6,
    Dominion = 7,
    Duel = 8,
    Art = 9,
}
