/// <summary>
/// 排行榜类型（sortType）
/// </summary>
public enum RankType
{
    Meili = 1,
    Score = 2,
    Power = 3,
}
