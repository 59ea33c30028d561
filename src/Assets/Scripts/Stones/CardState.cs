namespace Stones
{
    /// <summary>
    /// 卡牌状态：桌面展示 / 已预购
    /// </summary>
    public enum CardState
    {
        IsShowing,
        IsOrder,
    }
}
