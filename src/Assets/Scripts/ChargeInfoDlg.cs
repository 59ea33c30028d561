/*
 * Drives a recharge dialog. It fills charge slots from the user's cached charge list and records
 * which slot the player picked. It then shows or builds a payment-method tip, and the Alipay
 * choice asks the server to create an order. Three entry paths (Canvas/Shop, the pop window, and
 * Canvas/Personal) each set selIndex before calling Pay, so the selection must come first. When
 * the order is created, CreatePayOrderServiceSuccess passes the returned string to XLPay using the
 * payType saved by Pay. A successful payment closes the dialog and requests fresh user info.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Stones;
using LitJson;

public class ChargeInfoDlg : MonoBehaviour
{
	/// <summary>
	/// Index into chargeInfoDataList, taken from the last Tip click; Pay checks it against the list
	/// count before using it.
	/// </summary>
	public int selIndex = 0;
	/// <summary>
	/// Set in Pay and read in CreatePayOrderServiceSuccess, linking the order request to the
	/// payment SDK call made after the server replies.
	/// </summary>
	int payType;

	/// <summary>
	/// Instantiated at run time by OnClick_LoginTip.
	/// </summary>
	[SerializeField] private GameObject LoginImageTipPrefab;

	public void ShowChargeInfo()
	{
		List<ChargeInfoData> chargeinfo = NetManager.Instance().userData.chargeInfoDataList;
		Transform parent = transform.Find("Image/ChargeItems");

		// Slots are filled in pairs with list entries. For example, 6 child slots and 4 entries
		// fill slots 0-3, and the second loop hides 4 and 5. Entries beyond childCount are never
		// shown.
		for (int i = 0; i < parent.childCount; ++i)
		{
			if (i >= chargeinfo.Count)
				break;

			Transform child = parent.GetChild(i);
			child.gameObject.SetActive(true);

			Text text = child.Find("TextDiamond").GetComponent<Text>();
			text.text = string.Format("{0}钻石", chargeinfo[i].diamondNum);
			Text text2 = child.Find("Button/Text").GetComponent<Text>();
			text2.text = string.Format("¥{0}元", chargeinfo[i].costMoney);
		}
		for (int j = chargeinfo.Count; j < parent.childCount; ++j)
		{
			Transform child = parent.GetChild(j);
			child.gameObject.SetActive(false);
		}
	}

	public void OnClick_Tip(int nIndex)
	{
		selIndex = nIndex;

		// The tip is found by name under Canvas/Shop on every click.
		Transform parent = GameObject.Find("Canvas").transform;
		parent.Find("Shop/ImageTip").gameObject.SetActive(true);
	}
	public void OnClick_Zhifubao()
	{
		Transform parent = GameObject.Find("Canvas").transform;
		parent.Find("Shop/ImageTip").gameObject.SetActive(false);

		// Only this type-1 path reaches Pay; the WeChat handlers just show a message.
		Pay(1);
	}
	public void OnClick_Wechat()
	{
		CommonFunc.ShowMessage("暂时不支持微信支付", 0, null);
	}
	void Pay(int paytype)
	{
		// Covers a charge list that is empty or shorter than the chosen slot: a message is shown
		// and no order is sent.
		if (selIndex >= NetManager.Instance().userData.chargeInfoDataList.Count)
		{
			CommonFunc.ShowMessage("商品清单异常，请稍后再试", 0, null);
			return;
		}
		ChargeInfoData chargeInfoData = NetManager.Instance().userData.chargeInfoDataList[selIndex];
		payType = paytype;
		WebSendMessage.Instance().SendCreatePayOrderService(paytype, chargeInfoData.id, chargeInfoData.costMoney);
	}
	public void CreatePayOrderServiceSuccess(string strData)
	{
		// payType is 0 until Pay runs, so a reply arriving before any Pay call would take the
		// WeChat branch.
		if (payType == 1)
		{
			XLPay.Pay.aliPay("YOUR_ALIPAY_APP_ID", strData, XLAliPayCallback);
		}
		else
		{
			XLPay.Pay.wxPay("YOUR_WECHAT_APP_ID", strData, XLWxPayCallback);
		}
	}
	/// <summary>
	/// On success, the dialog is hidden and user info is requested again so the balance comes from
	/// the server. Every other result only shows a message and leaves the dialog open.
	/// </summary>
	void XLAliPayCallback(XLPay.Pay.PayResult result, int errorCode)
	{
		switch (result)
		{
			case XLPay.Pay.PayResult.Success:
				CommonFunc.ShowMessage("支付成功", 0, null);
				gameObject.SetActive(false);
				WebSendMessage.Instance().SendQueryUserInfoService(NetManager.Instance().userData.userid);
				break;
			case XLPay.Pay.PayResult.Cancel: 
				CommonFunc.ShowMessage("用户取消支付", 0, null);
				break;
			case XLPay.Pay.PayResult.Dealing:
				CommonFunc.ShowMessage("订单正在等待支付结果确认，请稍后查看", 0, null);
				break;
			case XLPay.Pay.PayResult.Error:
				CommonFunc.ShowMessage("支付失败，请重试" , 0, null);
				break;
		}
	}

	/// <summary>
	/// Handles the WeChat SDK result exactly as XLAliPayCallback does.
	/// </summary>
	void XLWxPayCallback (XLPay.Pay.PayResult result, int errorCode)
	{
		switch (result)
		{
		case XLPay.Pay.PayResult.Success:
			CommonFunc.ShowMessage("支付成功", 0, null);
			gameObject.SetActive(false);
			WebSendMessage.Instance().SendQueryUserInfoService(NetManager.Instance().userData.userid);
			break;
		case XLPay.Pay.PayResult.Cancel: 
			CommonFunc.ShowMessage("用户取消支付", 0, null);
			break;
		case XLPay.Pay.PayResult.Dealing:
			CommonFunc.ShowMessage("订单正在等待支付结果确认，请稍后查看", 0, null);
			break;
		case XLPay.Pay.PayResult.Error:
			CommonFunc.ShowMessage("支付失败，请重试" , 0, null);
			break;
		}
	}

	public void CreatePayOrderServiceFailure()
	{
		CommonFunc.ShowMessage("获取订单信息失败", 0, null);
	}
	// 入口大厅2: 关闭按钮
	public void OnClick_LoginClose()
	{
		// Destroys the dialog object instead of hiding it, unlike the Canvas-based paths.
		GameObject.Destroy(this.gameObject);
	}
	// 入口大厅2: 显示支付方式选择对话框
	public void OnClick_LoginTip(int nIndex)
	{
		selIndex = nIndex;

		// Any existing ImageTip is removed first so only one exists under the pop window, because
		// later handlers look it up by that name.
		Transform parent = UIRootManager.Instance.transPopWindow;
		Transform transImageTip = parent.Find("ImageTip");
		if (transImageTip != null)
		{
			GameObject.Destroy(transImageTip.gameObject);
		}

		// Listeners are attached in code because the prefab instance only exists at run time.
		GameObject obj = GameObject.Instantiate<GameObject>(LoginImageTipPrefab);
		obj.name = "ImageTip";
		Button button_zhifubao = obj.transform.Find("ButtonZhifubao").GetComponent<Button>();
		Button button_wechat = obj.transform.Find("ButtonWechat").GetComponent<Button>();
		Button button_close = obj.transform.Find("ButtonClose").GetComponent<Button>();
		button_zhifubao.onClick.AddListener(OnClick_LoginZhifubao);
		button_wechat.onClick.AddListener(OnClick_LoginWechat);
		button_close.onClick.AddListener(OnClick_LoginCloseTip);
		obj.transform.SetParent(UIRootManager.Instance.transPopWindow, false);
		// Index 2 sets its draw order among the pop-window children; later siblings draw on top of
		// earlier ones.
		obj.transform.SetSiblingIndex(2);
	}
	public void OnClick_LoginZhifubao()
	{
		Transform parent = UIRootManager.Instance.transPopWindow;
		Transform transImageTip = parent.Find("ImageTip");
		if (transImageTip != null)
		{
			GameObject.Destroy(transImageTip.gameObject);
		}

		// The tip is already destroyed before the order request goes out.
		Pay(1);
	}
	public void OnClick_LoginWechat()
	{
		CommonFunc.ShowMessage("暂时不支持微信支付", 0, null);
	}
	public void OnClick_LoginCloseTip()
	{
		Transform parent = UIRootManager.Instance.transPopWindow;
		Transform transImageTip = parent.Find("ImageTip");
		if (transImageTip != null)
		{
			GameObject.Destroy(transImageTip.gameObject);
		}
	}

	// 入口大厅1: 显示支付方式选择对话框
	public void OnClick_HallTip(int nIndex)
	{
		selIndex = nIndex;
		
		// The hall entry uses the tip under Canvas/Personal instead of Canvas/Shop.
		Transform parent = GameObject.Find("Canvas").transform;
		parent.Find("Personal/ImageTip").gameObject.SetActive(true);
	}
	public void OnClick_HallZhifubao()
	{
		Transform parent = GameObject.Find("Canvas").transform;
		parent.Find("Personal/ImageTip").gameObject.SetActive(false);
		
		Pay(1);
	}
	public void OnClick_HallWechat()
	{
		CommonFunc.ShowMessage("暂时不支持微信支付", 0, null);
	}
}
