/*
 * Displays one news entry's title, author with date, comment count and title image, and on click
 * opens the entry's page in a web view attached to the panel that holds the entry.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 资讯条目（资讯页和搜索结果）
/// </summary>
public class InfoItemUI : MonoBehaviour
{
    [SerializeField] Text textTitle;
    [SerializeField] Text textOwner;
    [SerializeField] Text textComment;
    [SerializeField] Image imageTitle;
    InfoItemData data;

    public void SetDisp(InfoItemData data)
    {
        this.data = data;
        textTitle.text = data.infoTitle;
        textOwner.text = data.infoOwner + "  " + data.infoCreateDate;
        textComment.text = data.commentNum + "条评论";
        GetComponent<AsyncImageDownload>().SetAsyncImage(data.infoTitleImageUrl, imageTitle);
    }

    /// <summary>
    /// 点击打开资讯页面，返回时回到条目所在界面
    /// </summary>
    public void OnClick_Item()
    {
        Transform call = transform;
        // Walks up the hierarchy until the parent is the reuse container or the UI root, so the
        // web view is attached to the top-level panel and not to the entry itself.
        while (call.parent != UIRootManager.Instance.transReUseUI && call.parent != UIRootManager.Instance.transform)
        {
            call = call.parent;
        }
        UIRootManager.Instance.CreatWebView(call, data.infoUrl, data.infoTitle);
    }
}
