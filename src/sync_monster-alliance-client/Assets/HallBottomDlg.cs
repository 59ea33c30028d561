using UnityEngine;

/// <summary>
/// 大厅底部导航（/Canvas/HallBottom）
/// </summary>
public class HallBottomDlg : MonoBehaviour
{
    public HallPageEnum ShowingPage;

    public void OnClick_Main()
    {
    }

    public void ShowAchivementRedDot(bool visible)
    {
    }
}
