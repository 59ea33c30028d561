/*
 * Resizes hall UI elements under a given root for iPhone X-style screens. It looks up fixed child
 * paths and sets top bars to a height of 148 and the bottom bar to 138. It also lowers the top
 * anchors of several scroll views by small fractions, zeroes the hall grid spacing and moves the
 * achievement background's top edge down. All lookups except the hall content grid are used
 * without a null check, so a missing child throws a NullReferenceException.
 */
using UnityEngine;
using UnityEngine.UI;

public class HallFitScreen
{
    public static void FitiPhoneX(Transform transform)
    {
        Transform trans = transform.Find("HallBottom");
        // An x of 0 leaves the width to the anchors, so only the height changes here.
        trans.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 138f);

        Transform trans1 = transform.Find("Hall/Top/ImageBG");
        trans1.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 148f);

        Transform trans2 = transform.Find("Hall/ScrollView");
        // This lowers the top anchor by 4.2% of the parent height, for example from 1.0 to 0.958.
        // Because it uses +=, each repeated call moves it further down.
        trans2.GetComponent<RectTransform>().anchorMax += Vector2.down * 0.042f;

        Transform trans3 = transform.Find("Room/ImageTop");
        trans3.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 148f);

        Transform trans4 = transform.Find("Personal/Top");
        trans4.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 148f);

        Transform trans5 = transform.Find("Personal/Scroll View");
        trans5.GetComponent<RectTransform>().anchorMax += Vector2.down * 0.01f;

        Transform trans6 = transform.Find("Rank/ImageTop");
        trans6.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 148f);

        Transform trans7 = transform.Find("RecordInfo/ImageBG");
        trans7.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 148f);

        Transform trans8 = transform.Find("Hall/ScrollView/Content");
        // The grid may be absent, so this is the only lookup that is null-checked.
        if (trans8 != null)
        {
            GridLayoutGroup g = trans8.GetComponent<GridLayoutGroup>();
            g.spacing = Vector2.zero;
        }

        // 成就
        Transform transAchieve = transform.Find("Achievement/Top");
        transAchieve.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 148);
        Transform transAchieveBg = transform.Find("Achievement/ImageBg");
        RectTransform transRect1 = transAchieveBg.GetComponent<RectTransform>();
        // The x offset is kept, and the top edge is placed 170 units below its anchor.
        transRect1.offsetMax = new Vector2(transRect1.offsetMax.x, -170);

        // 大赛页面
        Transform transCompetition = transform.Find("Competition/ImageTitleBg");
        transCompetition.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 148);
        Transform transScroll = transform.Find("Competition/Loop Vertical Scroll Rect");
        // The list, detail and schedule views all move down by the same 0.04 so their tops stay
        // aligned.
        transScroll.GetComponent<RectTransform>().anchorMax += Vector2.down * 0.04f;
        Transform transDetailScroll = transform.Find("Competition/Detail Scroll View");
        transDetailScroll.GetComponent<RectTransform>().anchorMax += Vector2.down * 0.04f;
        Transform transSchedule = transform.Find("Competition/Schedule");
        transSchedule.GetComponent<RectTransform>().anchorMax += Vector2.down * 0.04f;
    }
}
