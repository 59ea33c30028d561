using DG.Tweening;
using UnityEngine;

/// <summary>
/// 小喇叭滚动消息
/// </summary>
public class NotificationAnimation : MonoBehaviour
{
    /// <summary>
    /// 滚动显示消息 times 次，返回滚动动画
    /// </summary>
    public Tweener ShowMsg(string msg, int times)
    {
        return null;
    }
}
