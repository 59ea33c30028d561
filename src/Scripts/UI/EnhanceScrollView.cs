using UnityEngine;

/// <summary>
/// 资讯页顶部的广告轮播
/// </summary>
public class EnhanceScrollView : MonoBehaviour
{
    public void ShowAds()
    {
    }
}
