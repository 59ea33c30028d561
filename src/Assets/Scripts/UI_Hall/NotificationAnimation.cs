/*
 * Scrolls a loudspeaker message across its area from right to left for a set number of loops. When
 * the last loop ends, it marks every loudspeaker channel ready again so that the next message can
 * play.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 小喇叭滚动消息
/// </summary>
public class NotificationAnimation : MonoBehaviour
{
    [SerializeField] Text textMsg;
    public float width = 600;       // 滚动区域宽度
    public float charTime = 0.2f;   // 每个字滚动的时间

    /// <summary>
    /// 滚动显示消息 times 次，返回滚动动画
    /// </summary>
    public Tweener ShowMsg(string msg, int times)
    {
        textMsg.text = msg;
        Transform t = textMsg.transform;
        t.localPosition = new Vector3(width, t.localPosition.y, 0);
        // Each pass takes 2 s plus charTime per character. A 10-character message at 0.2 s moves
        // from x 600 to -600 in 4 s. OnComplete fires only after all loops end.
        return t.DOLocalMove(new Vector3(-width, t.localPosition.y, 0), 2f + msg.Length * charTime)
            .SetEase(Ease.Linear).SetLoops(times, LoopType.Restart).OnComplete(OnFinished);
    }

    // 播完后置回就绪状态，接着播放下一条
    void OnFinished()
    {
        NetLoudspeaker loudspeaker = NetManager.Instance().netLoudspeaker;
        loudspeaker.EnLouderReady = true;
        loudspeaker.FiLouderReady = true;
        loudspeaker.HallLouderReady = true;
        loudspeaker.RoomLouderReady = true;
    }
}
