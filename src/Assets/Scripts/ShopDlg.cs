/*
 * Shop screen controller that switches between a shop tab and a bag tab of owned goods. Both tabs
 * share one looping scroll list whose row count comes from the matching list in userData. OnEnable
 * shows the cached diamond count, requests the goods list if none is cached, and starts in shop
 * mode. Rows read the mode through GetInSkinMode. The buy flow sets skinInfoItemID before
 * OnClick_ConfirmAskBuy sends the purchase.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Stones;

public class ShopDlg : MonoBehaviour
{
	/// <summary>
	/// Static, so it can be set before this dialog exists; it decides which scene OnClick_Return
	/// loads, and the Game case loads nothing.
	/// </summary>
	public static CallScene callScene;

	[SerializeField] private Button buttonSkin;
	[SerializeField] private Button buttonBag;
	[SerializeField] private Sprite skinOff;
	[SerializeField] private Sprite skinOn;
	[SerializeField] private Sprite bagOff;
	[SerializeField] private Sprite bagOn;
	public int skinInfoItemID = 0;	// 将要购买的物品ID

	[Space]
	[SerializeField] private Text TextDiamond;

	private bool bInSkinMode = true;
	public bool GetInSkinMode() { return bInSkinMode; }
	public void OnEnable()
	{
		Transform text = transform.Find("Top/Diamond/TextDiamond");
		text.GetComponent<Text>().text = NetManager.Instance().userData.diamond.ToString();
		// Goods are requested only when the cache is empty; OnClick_Skin below draws whatever is
		// cached, possibly zero rows.
		if (NetManager.Instance().userData.shopGoods.Count == 0)
		{
			WebSendMessage.Instance().SendGetGoodsListService();
		}
		OnClick_Skin();
	}
	public void OnClick_Return()
	{
		switch (callScene)
		{
			case CallScene.Hall:
				SceneManager.LoadScene("Hall");
				break;
			case CallScene.Game:
				break;
			case CallScene.Login:
				SceneManager.LoadScene("Login");
				break;
		}
	}
	public void OnClick_AddDiamond()
	{
		AudioManager.Instance().PlayBtnClick();
		WebSendMessage.Instance().SendGetChargeInfoService();
		transform.Find("ImageCharge").gameObject.SetActive(true);
	}
	public void OnClick_CloseAddDiamond()
	{
		transform.Find("ImageCharge").gameObject.SetActive(false);
	}
	public void OnClick_CloseTip()
	{
		transform.Find("ImageTip").gameObject.SetActive(false);
	}
	public void OnClick_Skin()
	{
		bInSkinMode = true;
		buttonSkin.GetComponent<Image>().sprite = skinOn;
		buttonBag.GetComponent<Image>().sprite = bagOff;
		ShowSkins();
	}
	public void OnClick_Bag()
	{
		bInSkinMode = false;
		buttonSkin.GetComponent<Image>().sprite = skinOff;
		buttonBag.GetComponent<Image>().sprite = bagOn;
		// Bag mode does not call ShowSkins here, so the rows stay as they were until ShowSkins is
		// called again.
		WebSendMessage.Instance().SendGetMyGoodsListService();
	}

	public void OnClick_ConfirmAskBuy()
	{
		AudioManager.Instance().PlayBtnClick();

		//购买服饰
		WebSendMessage.Instance().SendBuyGoodsService(skinInfoItemID, 1);
	}

	public void OnClick_CloseAskBuy()
	{
		AudioManager.Instance().PlayBtnClick();
		Transform parent = GameObject.Find("Canvas").transform;
		parent.Find("AskBuy").gameObject.SetActive(false);
	}

	public void ShowSkins()
	{
		List<GoodsData> goodsInfoItems;
		if (bInSkinMode)
		{
			goodsInfoItems = NetManager.Instance().userData.shopGoods;
		}
		else
		{
			goodsInfoItems = NetManager.Instance().userData.myGoodsDataList;
		}
		Transform gamelist = transform.Find("Loop Vertical Scroll Rect");
		// The view is cleared, given the new count, then refreshed so every cell is rebuilt; each
		// cell reads the mode itself.
		gamelist.GetComponent<SG.InitOnStart>().ClearScrollView();
		gamelist.GetComponent<LoopVerticalScrollRect>().totalCount = goodsInfoItems.Count;
		gamelist.GetComponent<SG.InitOnStart>().Refresh();
	}

	internal void SendRefreshUserDataRequest()
	{
		// Sends the user-info request only when a Canvas exists in the current scene.
		GameObject canvas = GameObject.Find("Canvas");
		if (canvas != null)
		{
			WebSendMessage.Instance().SendQueryUserInfoService(NetManager.Instance().userData.userid);
		}
	}

	internal void RefreshDiamond()
	{
		// Writes to the serialized TextDiamond, while OnEnable finds Top/Diamond/TextDiamond by
		// path.
		TextDiamond.text = NetManager.Instance().userData.diamond.ToString();
	}
}
