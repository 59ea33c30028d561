/*
 * Fills one row of the other-player dialog's unlocked-games list. ScrollCellIndex finds the
 * OtherPlayer dialog under the root path returned by CommonFunc.GetOtherPlayerRootPath and takes
 * the game at the given index from its unlockGameDataList. Refresh then writes that game's number,
 * name, level, icon and stats into fixed child objects.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 游戏解锁了的游戏信息
/// </summary>
public class OtherPlayerItem : MonoBehaviour {

    private void ScrollCellIndex(int idx)
    {
        string rootPath;
        CommonFunc.GetOtherPlayerRootPath(out rootPath);
        // The dialog is looked up by path on every call. GameObject.Find returns only active
        // objects, so the dialog must be active.
        GameObject otherPlayerNode = GameObject.Find(rootPath + "/" + "OtherPlayer");
        OtherPlayerDlg dlg = otherPlayerNode.GetComponent<OtherPlayerDlg>();

        // Indices past the list end leave the row unchanged.
        if (idx >= dlg.unlockGameDataList.Count)
            return;

        Refresh(dlg.unlockGameDataList[idx], idx);
    }

    internal void Refresh(UserGameData itemData, int itemDataIndex)
    {
        Text index = transform.Find("TextNum").GetComponent<Text>();
        // The number shown is one-based, so index 0 displays "1".
        index.text = string.Format("{0}", itemDataIndex + 1);

        Text name = transform.Find("TextName").GetComponent<Text>();
        name.text = itemData.gamename;

        Text level = transform.Find("TextLevel").GetComponent<Text>();
        level.text = string.Format("Lv.{0}", itemData.level.ToString());

        RectangleImage rectImage = transform.Find("ImageHead").GetComponent<RectangleImage>();
        GetComponent<AsyncImageDownload>().SetAsyncRectangleImage(itemData.gameiconurl, rectImage);

        Text win = transform.Find("TextWin").GetComponent<Text>();
        win.text = ("全场最佳次数：" + itemData.winbout.ToString());

        Text total = transform.Find("PlayCount").GetComponent<Text>();
        total.text = ("总场数：" + itemData.totalbout.ToString());

        Text standings = transform.Find("TextStandings").GetComponent<Text>();
        standings.text = ("战力：" + itemData.standings.ToString());

        Text score = transform.Find("Score").GetComponent<Text>();
        score.text = ("总积分：" + itemData.score.ToString());
    }
}
