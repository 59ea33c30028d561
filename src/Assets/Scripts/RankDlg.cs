/*
 * Shows one of three leaderboards kept in NetManager's userData (the meili, score and power lists)
 * together with the current user's place in it. Button handlers either request a fresh list
 * through SendFreshRankList or, for meili when a list is already cached, go straight to ShowRanks.
 * ShowRanks stores curRankType, which RankItem cells read to pick their list and label. It also
 * highlights the matching button and resizes the looping scroll view to the list length.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RankDlg : MonoBehaviour {
    public Sprite[] sprCup;
    /// <summary>
    /// Tab buttons indexed by RankType value minus one; see ActiveCurRankButton.
    /// </summary>
    public GameObject[] btns;

    [HideInInspector]
    public RankType curRankType;

    #region 界面操作
    public void OnClick_Meili() {
        // Meili is requested only while its cached list is empty; Score and Power always send a
        // new request.
        if (NetManager.Instance().userData.meiliRankItemDataList.Count <= 0) {
            SendFreshRankList(RankType.Meili);
        }
        else
        {
            ShowRanks(RankType.Meili);
        }
    }

    public void OnClick_Score() {
        SendFreshRankList(RankType.Score);
    }
    /// <summary>
    /// 当前战力排行
    /// </summary>
    public void OnClick_BattleScore()
    {
        SendFreshRankList(RankType.Power);

    }

    public void OnClick_Return() {
        GameObject canvasGameobj = GameObject.Find("Canvas");
        Transform bottomTransform = canvasGameobj.transform.Find("HallBottom");
        bottomTransform.gameObject.SetActive(true);
        bottomTransform.GetComponent<HallBottomDlg>().ShowingPage = HallPageEnum.main;
    }
    #endregion

    public void ShowRanks(RankType rankType) {
        curRankType = rankType;

        ActiveCurRankButton();

        List<RankItemData> showList = null;
        switch (rankType) {
            case RankType.Meili:
                showList = NetManager.Instance().userData.meiliRankItemDataList;
                break;
            case RankType.Score:
                showList = NetManager.Instance().userData.scoreRankItemDataList;
                break;
            case RankType.Power:
                showList = NetManager.Instance().userData.battleInfoRankItemDataList;
                break;
            default:
                return;
        }
        Transform trans = transform.Find("ScrollView");
        // Setting totalCount and then calling Refresh rebuilds the scroll cells for the new list
        // length.
        trans.GetComponent<LoopVerticalScrollRect>().totalCount = showList.Count;
        trans.GetComponent<SG.InitOnStart>().Refresh();

        Transform trans1 = transform.Find("ImageBg/TextInfo");
        int myRank = GetMyRank(showList);

        if (myRank > 0)
        {
            trans1.GetComponent<Text>().text = string.Format("自己的排名: {0}", myRank);
        }
        else
        {
           trans1.GetComponent<Text>().text = "自己的排名: 未上榜";
        }
    }

    public void SendFreshRankList(RankType rankType = RankType.Power) {
        WebSendMessage.Instance().SendGetGameSortedListService((int)rankType);
    }

    /// <summary>
    /// Linear search returning a 1-based place: a match at index 0 gives 1. No match or an empty
    /// list gives -1, which ShowRanks shows as not ranked.
    /// </summary>
    private int GetMyRank(List<RankItemData> rankItemDataList) {
        int myUserID = NetManager.Instance().userData.userid;
        for (int i = 0; i < rankItemDataList.Count; ++i) {
            if (rankItemDataList[i].userid == myUserID) {
                return i + 1;
            }
        }
        return -1;
    }

    private void ActiveCurRankButton() {
        for (int i = 0; i < btns.Length; ++i) {
            btns[i].GetComponent<Image>().sprite = btns[i].GetComponent<Button>().spriteState.disabledSprite;
        }

        // Every button first gets its disabled sprite, then the current one gets its pressed
        // sprite. This assumes the RankType values start at 1, in the same order as btns.
        int index = (int)(curRankType) - 1;
        btns[index].GetComponent<Image>().sprite = btns[index].GetComponent<Button>().spriteState.pressedSprite;
    }
}
