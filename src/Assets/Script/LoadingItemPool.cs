/*
 * Only declares the status values for a list footer's load-more tip.
 */
using UnityEngine;

/// <summary>
/// 列表底部"加载更多"条目
/// </summary>
public class LoadingItemPool : MonoBehaviour
{
    public enum LoadingTipStatus
    {
        None,
        WaitLoad,
    }
}
