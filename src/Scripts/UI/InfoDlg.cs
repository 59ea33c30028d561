/*
 * Shows the news list from user data, with the ad carousel as the first child of the scroll
 * content. On enable it reuses the cached list or requests a page. ShowList adds the carousel and
 * requests ads only the first time, replaces every other child with one item per entry and derives
 * the next page from the list length.
 */
using LitJson;
using UnityEngine;

/// <summary>
/// 资讯页（MainPanel/UpPanel/Info）
/// </summary>
public class InfoDlg : MonoBehaviour
{
    [SerializeField] GameObject prefabAds;      // 顶部广告轮播
    [SerializeField] GameObject infoItem;       // 资讯条目模板
    [SerializeField] GameObject emptyBg;        // 请求失败时显示
    private int page = 1;

    private void OnEnable()
    {
        UserData ud = NetManager.Instance().userData;
        if (ud.infoList.Count > 0)
        {
            ShowList(ud.infoJsonData);
        }
        else
        {
            SendGetInfomations();
        }
    }

    /// <summary>
    /// 请求资讯列表（上拉加载下一页）
    /// </summary>
    public void SendGetInfomations()
    {
        WWWForm form = new WWWForm();
        form.AddField("version", Application.version);
        form.AddField("page", page);
        form.AddField("limit", WebManager.CountInPage);
        WebSendMessage.Instance().SendBoardWebRequest(form, WebManager.GetInfomations);
    }

    public void ShowList(JsonData data)
    {
        emptyBg.SetActive(false);
        Transform content = transform.Find("ScrollRect/Viewport/Content");
        // Unity names the instantiated carousel "Ads(Clone)", and that name is how it is found
        // here and spared below.
        if (content.Find("Ads(Clone)") == null)
        {
            Instantiate(prefabAds, content).transform.SetSiblingIndex(0);
            WWWForm form = new WWWForm();
            form.AddField("version", Application.version);
            WebSendMessage.Instance().SendBoardWebRequest(form, WebManager.GetAds);
        }
        foreach (Transform child in content)
        {
            if (child.name != "Ads(Clone)")
            {
                Destroy(child.gameObject);
            }
        }
        var list = NetManager.Instance().userData.infoList;
        for (int i = 0; i < list.Count; i++)
        {
            GameObject item = Instantiate(infoItem, content);
            item.name = "InfoItem" + i;
            item.SetActive(true);
            item.GetComponent<InfoItemUI>().SetDisp(list[i]);
        }
        // For example, with 10 per page, 23 entries give page 3, so the last partial page is
        // fetched again.
        page = list.Count / WebManager.CountInPage + 1;
    }

    public void HandleFailedRequest()
    {
        // Only shows the empty background; the existing list is left as it is.
        emptyBg.SetActive(true);
    }

    public void OnClick_Search()
    {
        UIRootManager.Instance.CreatSearchDlg(2);
    }
}
