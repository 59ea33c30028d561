/*
 * Holds win and lose sprites and rebuilds the schedule panel's looping scroll list to the size of
 * competitionGroupInfoList, clearing old cells first.
 */
using UnityEngine;
using UnityEngine.UI;

public class CompetitionSubScheduleDlg : MonoBehaviour
{
    public Sprite sprWin;
    public Sprite sprLose;

    public void Refresh()
    {
        Transform t = transform.Find("Loop Vertical Scroll Rect");

        t.GetComponent<SG.InitOnStart>().ClearScrollView();
        t.GetComponent<UnityEngine.UI.LoopVerticalScrollRect>().totalCount = NetManager.Instance().userData.competitionGroupInfoList.Count;
        t.GetComponent<SG.InitOnStart>().Refresh();
    }
}
