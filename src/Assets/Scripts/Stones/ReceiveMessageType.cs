namespace Stones
{
    /// <summary>
    /// 房间内游戏消息的 code
    /// </summary>
    public enum ReceiveMessageType
    {
        MessageType_START = 6,          // 开始
        MessageType_DEALCARD = 7,       // 发牌
        MessageType_PRO_PICKCARD = 8,   // 轮到谁拿卡
        MessageType_POST_PICKCARD = 9,  // 拿卡结果
        MessageType_PRO_PICKNOBEL = 10, // 选择贵族
        MessageType_PRO_PUllSTONE = 11, // 退还宝石
        MessageType_GAMEOVER = 12,      // 游戏结束
        MessageType_SURRENDER = 13,     // 认输
        MessageType_OFFLINE = 31,       // 掉线
        MessageType_DATASYN = 100,      // 数据同步
    }
}
