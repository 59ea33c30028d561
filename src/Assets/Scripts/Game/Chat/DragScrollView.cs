using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 列表下拉到底松手时回调（下拉刷新）
/// </summary>
public class DragScrollView : MonoBehaviour
{
    public UnityEvent _dragDownEndCallback = new UnityEvent();
}
