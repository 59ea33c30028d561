namespace Stones
{
    /// <summary>
    /// 卡牌状态：牌堆中（未翻开，默认）/ 桌面展示 / 已预购
    /// </summary>
    public enum CardState
    {
        InDeck,
        IsShowing,
        IsOrder,
    }
}
