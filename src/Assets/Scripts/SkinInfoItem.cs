/*
 * One row of the shop scroll list. ScrollCellIndex finds the ShopDlg and picks shop or owned goods
 * by its mode. It fills the row and stores the goods id, which the Buy and Use buttons then act
 * on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkinInfoItem : MonoBehaviour
{
	/// <summary>
	/// Set by ScrollCellIndex; stays 0 until a row has been filled.
	/// </summary>
	public int id;
	ShopDlg dlg;
	public void OnClick_Give()
	{ 
	}
	public void OnClick_Buy()
	{
		Transform parent = GameObject.Find("Canvas").transform;
		parent.Find("AskBuy").gameObject.SetActive(true);

		// The price stays 0 if id is not in shopGoods, for example when the row was filled from
		// the owned list.
		int num = 0;
		List<GoodsData> goodsInfoItems = NetManager.Instance().userData.shopGoods;
		for (int i = 0; i < goodsInfoItems.Count; ++i)
		{
			if (goodsInfoItems[i].id == id)
			{
				num = goodsInfoItems[i].diamondNum;
				break;
			}
		}
		Transform text = parent.Find("AskBuy/ImageBG/TextNum");
		text.GetComponent<Text>().text = num.ToString();
		
		Transform shop = parent.Find("Shop");
		// OnClick_ConfirmAskBuy in ShopDlg sends this id.
		shop.GetComponent<ShopDlg>().skinInfoItemID = id;
	}
	public void OnClick_Use()
	{
		GoodsData goodsData = NetManager.Instance().userData.GetMyGoodsDataByid(this.id);
		if(goodsData == null)
		{
			return;
		}
		// Sends the opposite of the current worn state; an item not in the owned list sends
		// nothing.
		WebSendMessage.Instance().SendUpdateGoodsUseService(this.id, !goodsData.isweared);
	}

	private void ScrollCellIndex(int idx)
	{
		// ShopDlg is cached on first use; if Canvas/Shop is absent, the row is left unchanged.
		if(dlg == null)
		{
			GameObject shopgo = GameObject.Find("Canvas/Shop");
			if(shopgo == null)
			{
				return;
			}
			dlg = shopgo.GetComponent<ShopDlg>();
		}
		if(dlg == null)
		{
			return;
		}

		bool skin = dlg.GetInSkinMode();
		transform.Find("ButtonGive").gameObject.SetActive(skin);
		transform.Find("ButtonBuy").gameObject.SetActive(skin);
		// When an entry exists, ButtonUse is set again below from the worn state. If idx is out of
		// range, only the buttons change and the old content remains.
		transform.Find("ButtonUse").gameObject.SetActive(!skin);
		List<GoodsData> goodsDataList;
		if (skin)
		{
			goodsDataList = NetManager.Instance().userData.shopGoods;
		}
		else
		{
			goodsDataList = NetManager.Instance().userData.myGoodsDataList;
		}

		if (idx >= goodsDataList.Count)
		{
			return;
		}
		GoodsData goodsData = goodsDataList[idx];
		id = goodsData.id;
		transform.Find("ButtonUse").gameObject.SetActive(!skin && !goodsData.isweared);
		transform.Find("ButtonCancel").gameObject.SetActive(!skin && goodsData.isweared);
		transform.Find("ImageDiamond").gameObject.SetActive(skin);
		transform.Find("TextDiamond").gameObject.SetActive(skin);

		Transform text = transform.Find("TextName");
		// Shop rows show goodsname, owned rows show goodsdec.
		text.GetComponent<Text>().text = skin ? goodsData.goodsname : goodsData.goodsdec;

		text = transform.Find("TextDiamond");
		text.GetComponent<Text>().text = goodsData.diamondNum.ToString();

		// load skin icon
		text = transform.Find("Image");
		Image img = text.GetComponent<Image>();
		text.GetComponent<AsyncImageDownload>().SetAsyncImage(goodsData.iconurl, img);
	}
}
