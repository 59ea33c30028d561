/*
 * Fills one leaderboard row and opens another player's profile from it. ScrollCellIndex takes a
 * zero-based cell index and finds the RankDlg on "Canvas/Rank". It picks the list matching that
 * dialog's curRankType and passes the entry to RefreshItem with a 1-based rank. The entry's user
 * id is kept in nUserID so a later head click can query that player.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RankItem : MonoBehaviour {
    private int nUserID;

    public void OnClick_Head() {

        // The other player's dialog is shown first, with rank as the page to return to, then the
        // user info query is sent for the stored id.
        CommonFunc.ShowOtherPlayerDlg(HallPageEnum.rank);
        WebSendMessage.Instance().SendQueryUserInfoService(nUserID);
    }

    public void RefreshItem(int rank, string strName, string url, int score, RankDlg dlg) {
        Text textName = transform.Find("TextName").GetComponent<Text>();
        textName.text = strName;

        Text textNum = transform.Find("TextNum").GetComponent<Text>();
        textNum.text = string.Format("{0}", rank);

        string scoretype = string.Empty;
        // The label follows the dialog's current type; any other type leaves it empty, giving
        // ":score".
        switch (dlg.curRankType) {
            case RankType.Power:
                scoretype = "战力";
                break;
            case RankType.Meili:
                scoretype = "魅力";
                break;
            case RankType.Score:
                scoretype = "积分";
                break;
        }
        Text textScore = transform.Find("TextScore").GetComponent<Text>();
        textScore.text = string.Format("{0}:{1}", scoretype,score);
        if (dlg.curRankType == RankType.Power)
        {
            textScore.color = CommonFunc.GetColorByPower(score);
        }
        else
        {
            textScore.color = Color.white;
        }
        

        Image headImage = transform.Find("ImageHead").GetComponent<Image>();
        gameObject.GetComponent<AsyncImageDownload>().SetAsyncImage(url, headImage);

        Image cupImage = transform.Find("ImageCup").GetComponent<Image>();
        // Ranks 1 to 3 show the cup sprite sprCup[rank - 1] and hide the number; rank 4 and above
        // show only the number.
        bool isCenterCap = rank < 4;
        if (isCenterCap) {
            cupImage.sprite = dlg.sprCup[rank - 1];
        }
        cupImage.gameObject.SetActive(isCenterCap);
        textNum.gameObject.SetActive(!isCenterCap);
    }

    private void ScrollCellIndex(int idx)
    {
        GameObject objCanvas = GameObject.Find("Canvas/Rank");
        RankDlg dlg = objCanvas.GetComponent<RankDlg>();

        List<RankItemData> showList = null;
        switch (dlg.curRankType)
        {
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

        // An index past the end of the list leaves the cell and nUserID untouched.
        if (idx >= showList.Count)
        {
            return;
        }
        RankItemData data = showList[idx];
        nUserID = data.userid;
        RefreshItem(idx+1, data.nickname, data.iconUrl, data.value, dlg);
    }
}
