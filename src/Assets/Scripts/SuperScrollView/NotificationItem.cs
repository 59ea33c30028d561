/*
 * Each time a list row is enabled, it asks its owning loop list view to remeasure that row's size.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SuperScrollView
{
    public class NotificationItem : MonoBehaviour
    {
        private void OnEnable()
        {
			LoopListViewItem2 item = gameObject.GetComponent<LoopListViewItem2>();
			item.ParentListView.OnItemSizeChanged(item.ItemIndex);
        }
    }
}
