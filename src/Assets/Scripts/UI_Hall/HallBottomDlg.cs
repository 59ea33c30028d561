/*
 * Switches the hall between sibling pages under the same canvas. The ShowingPage setter is the
 * shared switch: it turns on only the matching one of Hall, Rank and Competition and keeps this
 * bar visible only on the main page. Personal and Achievement are opened by toggling objects
 * directly, leaving ShowingPage unchanged.
 */
using UnityEngine;

/// <summary>
/// 大厅底部导航（/Canvas/HallBottom）
/// </summary>
public class HallBottomDlg : MonoBehaviour
{
    private HallPageEnum showingPage;

    // 当前页面：设置时显示该页面（排行榜、比赛页面盖住底部导航），隐藏其他页面
    public HallPageEnum ShowingPage
    {
        get { return showingPage; }
        set
        {
            showingPage = value;
            Transform canvas = transform.parent;
            canvas.Find("Hall").gameObject.SetActive(value == HallPageEnum.main);
            canvas.Find("Rank").gameObject.SetActive(value == HallPageEnum.rank);
            canvas.Find("Competition").gameObject.SetActive(value == HallPageEnum.Competition);
            // For example, setting rank turns on only Rank and also hides this bar.
            gameObject.SetActive(value == HallPageEnum.main);
        }
    }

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
        // ShowingPage is not changed and this bar stays active.
        transform.parent.Find("Personal").gameObject.SetActive(true);
    }

    // 排行榜：默认显示战力排行
    public void OnClick_Rank()
    {
        AudioManager.Instance().PlayBtnClick();
        ShowingPage = HallPageEnum.rank;
        // The rank list is requested after the page is shown, and power ranking is always the
        // first list asked for.
        transform.parent.Find("Rank").GetComponent<RankDlg>().SendFreshRankList(RankType.Power);
    }

    // 比赛
    public void OnClick_Competition()
    {
        AudioManager.Instance().PlayBtnClick();
        ShowingPage = HallPageEnum.Competition;
    }

    // 成就（返回时由成就页面重新显示大厅和底部导航）
    public void OnClick_Achievement()
    {
        AudioManager.Instance().PlayBtnClick();
        transform.parent.Find("Hall").gameObject.SetActive(false);
        transform.parent.Find("Achievement").gameObject.SetActive(true);
        gameObject.SetActive(false);
    }

    // 成就按钮上的红点
    public void ShowAchievementRedDot(bool visible)
    {
        transform.Find("ButtonAchievement/ImageRedDot").gameObject.SetActive(visible);
    }
}
