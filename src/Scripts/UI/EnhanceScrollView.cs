/*
 * Rebuilds the ad carousel from the ad list in user data, cloning a hidden template child for each
 * ad and keeping the template itself.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 资讯页顶部的广告轮播
/// </summary>
public class EnhanceScrollView : MonoBehaviour
{
    [SerializeField] GameObject adItem;     // 广告条目模板

    public void ShowAds()
    {
        // The new items are created after this loop, so they are never removed by it.
        foreach (Transform child in transform)
        {
            if (child.gameObject != adItem)
            {
                Destroy(child.gameObject);
            }
        }
        var ads = NetManager.Instance().userData.adList;
        for (int i = 0; i < ads.Count; i++)
        {
            AdItemData ad = ads[i];
            GameObject item = Instantiate(adItem, transform);
            item.name = "Ad" + ad.adOrder;
            item.SetActive(true);
            item.GetComponentInChildren<Text>().text = ad.adContent;
            // The lambda captures the ad of this iteration, so each button opens its own ad url.
            item.GetComponent<AsyncImageDownload>().SetAsyncImage(ad.adImageUrl, item.GetComponent<Image>());
            // 点击广告打开广告页
            item.GetComponent<Button>().onClick.AddListener(() => UIRootManager.Instance.CreatWebView(UIRootManager.Instance.transMainPanel, ad.adUrl, ad.adContent));
        }
    }
}
