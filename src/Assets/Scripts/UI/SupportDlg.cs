/*
 * Shows the VIP packages for sale and runs payment for one of them. Start asks the server for the
 * package list, UpdateVIPList builds one row per package, and tapping a row opens a tip with
 * Alipay, WeChat and close buttons. The chosen button sends a create-order request and stores the
 * method in payType. When the server reply reaches CreateVIPPayOrderServiceSuccess, that field
 * picks which Pay SDK call handles the order string. Both SDK callbacks show a result message,
 * refresh the user's info on success and remove the tip.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using XLPay;

public class SupportDlg : MonoBehaviour {

    [Space]
    [SerializeField]
    GameObject itemPrefab;
    [SerializeField]
    GameObject ImageTip;

    [Space]
    [SerializeField]
    Transform Content;

    /// <summary>
    /// Holds the payment method of the last button pressed, 1 for Alipay and 2 for WeChat.
    /// CreateVIPPayOrderServiceSuccess reads it when the order reply arrives.
    /// </summary>
    private int payType;
    void Start()
    {
        WebSendMessage.Instance().SendGetVIPInfoService();
    }

    public void OnClick_Return()
    {
        // Goes back to the PK page, but only if both the UpPanel path and its PK child exist;
        // otherwise this dialog stays open.
        GameObject PKPanel = GameObject.Find("/Canvas/UIRoot/MainPanel/UpPanel");
        if (PKPanel != null)
        {
            Transform trans = PKPanel.transform.Find("PK");
            if (trans != null)
            {
                trans.gameObject.SetActive(true);
                gameObject.SetActive(false);
            }
        }
    }

    public void UpdateVIPList(List<VIPInfoData> vipInfoDataList)
    {
        // DestroyImmediate is needed here because Destroy only removes objects at the end of the
        // frame, so childCount would never drop and the loop would not finish. Emptying the
        // content first also makes each new row's sibling index equal its list index.
        if (Content.childCount != 0)
        {
            do
            {
                DestroyImmediate(Content.GetChild(0).gameObject);

            } while (Content.childCount > 0);
        }
        foreach (VIPInfoData data in vipInfoDataList)
        {
            GameObject item = Instantiate(itemPrefab, Content);
            item.SetActive(true);
            item.name = string.Format("Item{0}", data.id);
            item.transform.Find("Textvipdays").GetComponent<Text>().text = data.title;
            // Price label example: a costMoney of 30 gives ¥30元.
            item.transform.Find("Button/Text").GetComponent<Text>().text = string.Format("¥{0}元", data.costMoney);
            GetComponent<AsyncImageDownload>().SetAsyncImage(data.iconUrl, item.transform.Find("ImageIcon").GetComponent<Image>());
            item.transform.Find("ImageBg").GetComponent<Button>().onClick.AddListener(() =>
            {
                Debug.Log("click");
                var tip = Instantiate(ImageTip, transform);
                tip.gameObject.SetActive(true);
                // The row's sibling index is used as its list index. This holds because the
                // content was emptied before the rows were added in list order.
                var payData = vipInfoDataList[item.transform.GetSiblingIndex()];
                var buttonZFB = tip.transform.Find("ImageTip/ButtonZhifubao");
                var buttonWC = tip.transform.Find("ImageTip/ButtonWechat");
                var buttonCls = tip.transform.Find("ImageTip/ButtonClose");
                buttonZFB.GetComponent<Button>().onClick.AddListener(() =>
                {
                    // Alipay is method 1 and WeChat is method 2. The same number is stored in
                    // payType so the reply handler picks the matching SDK.
                    WebSendMessage.Instance().SendCreateVipPayOrderService(1, payData.id, payData.costMoney);
                    payType = 1;
                });
                buttonWC.GetComponent<Button>().onClick.AddListener(() =>
                {
                    WebSendMessage.Instance().SendCreateVipPayOrderService(2, payData.id, payData.costMoney);
                    payType = 2;
                });
                buttonCls.GetComponent<Button>().onClick.AddListener(() =>
                {
                    Destroy(tip);
                });
            });
        }
    }

    internal void CreateVIPPayOrderServiceSuccess(string strData)
    {
        Debug.Log(strData);
        // Any payType other than 1 takes the WeChat branch.
        if (payType == 1)
        {
            Pay.aliPay("YOUR_ALIPAY_APP_SCHEME", strData, XLAliPayCallback);
            
        }
        else {
            Pay.wxPay("YOUR_WECHAT_APP_ID", strData, XLWxPayCallback);
            
        }
    }

    private void XLWxPayCallback(Pay.PayResult result, int errorCode)
    {
        switch (result)
        {
            case Pay.PayResult.Success:
                CommonFunc.ShowMessage("支付成功");
                WebSendMessage.Instance().SendQueryUserInfoService(NetManager.Instance().userData.userid);
                break;
            case Pay.PayResult.Cancel:
                CommonFunc.ShowMessage("用户取消支付");
                break;
            case Pay.PayResult.Dealing:
                CommonFunc.ShowMessage("订单正在等待支付结果确认，请稍后查看");
                break;
            case Pay.PayResult.Error:
                CommonFunc.ShowMessage("支付失败，请重试");
                break;
        }
        // Instantiate names a copy after its source with (Clone) appended, so this finds and
        // removes the tip child made from a source of that name.
        Destroy(transform.Find("ImageTipPrefab(Clone)").gameObject);
    }
    private void XLAliPayCallback(Pay.PayResult result, int errorCode)
    {
        switch (result)
        {
            case Pay.PayResult.Success:
                CommonFunc.ShowMessage("支付成功");
                WebSendMessage.Instance().SendQueryUserInfoService(NetManager.Instance().userData.userid);

                break;
            case Pay.PayResult.Cancel:
                CommonFunc.ShowMessage("用户取消支付");
                break;
            case Pay.PayResult.Dealing:
                CommonFunc.ShowMessage("订单正在等待支付结果确认，请稍后查看");
                break;
            case Pay.PayResult.Error:
                CommonFunc.ShowMessage("支付失败，请重试");
                break;
        }
        Destroy(transform.Find("ImageTipPrefab(Clone)").gameObject);
    }
}
