using UnityEngine;

/// <summary>
/// 大厅底部导航（/Canvas/HallBottom）
/// </summary>
public class HallBottomDlg : MonoBehaviour
{
    public HallPageEnum ShowingPage;

    // 回到大厅主页（房间列表）
    public void OnClick_Main()
    {
        ShowingPage = HallPageEnum.main;
        transform.parent.Find("Hall").gameObject.SetActive(true);
    }

    // 打开个人信息页
    public void OnClick_Personal()
    {
        transform.parent.Find("Hall").gameObject.SetActive(false);
        transform.parent.Find("Personal").gameObject.SetActive(true);
    }

    // 成就按钮上的红点
    public void ShowAchivementRedDot(bool visible)
    {
        transform.Find("ButtonAchievement/ImageRedDot").gameObject.SetActive(visible);
    }
}
