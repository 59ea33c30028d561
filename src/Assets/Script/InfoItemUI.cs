using UnityEngine;

/// <summary>
/// 搜索结果中的资讯条目
/// </summary>
public class InfoItemUI : MonoBehaviour
{
    public void SetDisp(InfoItemData data)
    {
    }
}
