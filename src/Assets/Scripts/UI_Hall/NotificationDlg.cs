/*
 * Shows the loudspeaker message history in a loop list view and sends new messages.
 * RefreshLoudspeaker trims the shared record list held by NetManager and copies it to an array. It
 * then passes the array to ShowGameList, which builds the list view on first use or resets its
 * item count afterwards, and scrolls to the bottom. The list view pulls rows through
 * OnGetItemByIndex, which reads m_list, so m_list is assigned before any count change. OnEnable
 * and CreatNotification apply the same cost rule: a zero cost hides the cost panel.
 */
using LitJson;
using DG.Tweening;
using SuperScrollView;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 跑马灯
/// </summary>
public class NotificationDlg : MonoBehaviour
{
	[SerializeField] Button buttonClose;
	[SerializeField] InputField inputField;
	[SerializeField] Transform detail;
	[Space]
	[SerializeField] LoopListView2 m_view;
	/// <summary>
	/// Replaced on every ShowGameList call; OnGetItemByIndex indexes into it, so it has to be set
	/// before the view's item count changes.
	/// </summary>
	private string[] m_list = null;//列表

	void Start()
	{
		buttonClose.onClick.AddListener(Onclick_ButtonClose);
		RefreshLoudspeaker();
	}

	private void OnEnable()
	{
		int cost = NetManager.Instance().systemConfigData.sendTrumpetCost;
		NotificationDlg objScript = this.GetComponent<NotificationDlg>();
		// A cost of 0 hides the whole cost panel; otherwise the number goes into its DiamondCount
		// child, which is skipped if absent.
		if (cost == 0)
		{
			objScript.detail.gameObject.SetActive(false);
		}
		else
		{
			Transform diamCost = objScript.detail.Find("DiamondCount");
			if (diamCost)
			{
				diamCost.GetComponent<Text>().text = cost.ToString();
			}
		}

		// Clears any draft left over from the dialog's last time on screen.
		if (!string.IsNullOrEmpty(inputField.text))
		{
			inputField.text = string.Empty;
		}

	}

	/// <summary>
	/// 刷新跑马灯
	/// </summary>
	public void RefreshLoudspeaker()
	{
		NetManager.Instance().netLoudspeaker.CutRecords();
		string[] strs = NetManager.Instance().netLoudspeaker.louderRecords.ToArray();
		ShowGameList(strs);
	}

	void Onclick_ButtonClose()
	{
		// In Login the dialog is destroyed; in Hall it is only hidden, so it is reused next time;
		// in any other scene the button does nothing.
		switch (SceneManager.GetActiveScene().name)
		{
			case "Login":
				Destroy(this.gameObject);
				break;
			case "Hall":
				this.gameObject.SetActive(false);
				break;
		}
	}

	public void Onclick_ButtonSend()
	{
		// The login check runs only when a UIRootManager exists; a failed check returns before the
		// input is touched.
		if (UIRootManager.Instance != null)
			if (!UIRootManager.Instance.CheckLogin(this.gameObject))
				return;
		string content = inputField.text;
		// The input is cleared before the empty check, so a rejected send also leaves the field
		// empty.
		inputField.text = string.Empty;
		if (string.IsNullOrEmpty(content))
		{
			CommonFunc.ShowMessage("发送内容不能为空！", 0, null);
			return;
		}
		WebSendMessage.Instance().SendLouderService(content);
	}

	public void ShowGameList(string[] notificationItem)
	{
		m_list = notificationItem;
		// An empty array sets the count to 0 and redraws, without scrolling.
		if (m_list.Length == 0)
		{
			m_view.SetListItemCount(0);
			m_view.RefreshAllShownItem();
		}
		else
		{
			// InitListView runs only once; later calls just change the count and redraw the
			// visible rows.
			if (m_view.mListViewInited == true)
			{
				Debug.Log("RefreshAllShownItem");
				m_view.SetListItemCount(m_list.Length);
				m_view.RefreshAllShownItem();
				ScrollToBottom();
			}
			else
			{
				Debug.Log("InitListView");
				m_view.InitListView(m_list.Length, OnGetItemByIndex);
				ScrollToBottom();
			}
		}
	}

	//获取并填充每一格item
	LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
	{
		// An index outside m_list, or a null entry, yields no row.
		if (index < 0 || index > m_list.Length - 1)
		{
			return null;
		}

		LoopListViewItem2 item = null;
		string rowData = m_list[index];
		if (rowData == null)
		{
			return null;
		}

		item = listView.NewListViewItem("NotificationItem");
		if (item.IsInitHandlerCalled == false)
		{
			item.IsInitHandlerCalled = true;
		}
		item.GetComponent<Text>().text = rowData;
		// Forces the row to resize to its new text now rather than on the next layout pass.
		item.GetComponent<ContentSizeFitter>().SetLayoutVertical();
		return item;
	}

	/// <summary>
	/// The cost passed in is written after Instantiate, so it overrides whatever OnEnable wrote
	/// during instantiation.
	/// </summary>
	internal static void CreatNotification(Transform transParent, GameObject prefab, int cost)
	{
		GameObject clone = Instantiate(prefab);
		clone.name = "NotificationDlg";
		clone.transform.SetParent(transParent, false);
		NotificationDlg objScript = clone.GetComponent<NotificationDlg>();
		if (cost == 0)
		{
			objScript.detail.gameObject.SetActive(false);
		}
		else
		{
			Transform diamCost = objScript.detail.Find("DiamondCount");
			if (diamCost)
			{
				diamCost.GetComponent<Text>().text = cost.ToString();
			}
		}
	}

	private void ScrollToBottom()
	{
		// Tweens the vertical normalized position to 0, the bottom of the content, over 0.5
		// seconds.
		m_view.GetComponent<ScrollRect>().DOVerticalNormalizedPos(0, 0.5f);
	}
}
