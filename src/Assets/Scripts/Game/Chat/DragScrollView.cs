/*
 * Raises one of two events when a drag ends, chosen by the sign of the pointer's last vertical
 * delta.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// 列表拖动松手时回调：向下拉为下拉刷新，向上拉为上拉加载更多
/// </summary>
public class DragScrollView : MonoBehaviour, IEndDragHandler
{
    public UnityEvent _dragDownEndCallback = new UnityEvent();
    public UnityEvent _dragUpEndCallback = new UnityEvent();

    public void OnEndDrag(PointerEventData eventData)
    {
        // A delta of exactly zero counts as an upward drag.
        if (eventData.delta.y < 0)
        {
            _dragDownEndCallback.Invoke();
        }
        else
        {
            _dragUpEndCallback.Invoke();
        }
    }
}
