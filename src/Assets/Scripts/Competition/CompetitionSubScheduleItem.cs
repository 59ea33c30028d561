/*
 * Fills one row of the qualifying-match schedule from the shared competition group list and lets
 * the player open another player's profile from that row. ScrollCellIndex takes a list index,
 * stores it in id, and writes the group name, both first players' names and icons, the score and
 * the win/lose markers. OnClick_Icon reads id again to find which group's player was tapped. Both
 * methods read NetManager's userData.competitionGroupInfoList directly, so the row always shows
 * the list's current contents for its index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 定级赛赛程.
/// </summary>
public class CompetitionSubScheduleItem : MonoBehaviour
{
    [SerializeField]
    private Text title;
    [SerializeField]
    private Text name1;
    [SerializeField]
    private Text name2;
    [SerializeField]
    private Text score;
    [SerializeField]
    private CircleImage icon1;
    [SerializeField]
    private CircleImage icon2;
    [SerializeField]
    private Image result1;
    [SerializeField]
    private Image result2;

    /// <summary>
    /// Looked up lazily through the great-grandparent transform the first time a finished match
    /// needs the win and lose sprites, then reused for later binds.
    /// </summary>
    private CompetitionSubScheduleDlg dlg;
    /// <summary>
    /// Default name colour, restored whenever a player is not the local user.
    /// </summary>
    private Color originColor = new Color(0.2196f, 0.247f, 0.3725f, 1f);

    /// <summary>
    /// Index of the group this row last showed; OnClick_Icon depends on it, so ScrollCellIndex must
    /// run first.
    /// </summary>
    private int id = 0;

    private void ScrollCellIndex(int idx)
    {
        List<CompetitionGroupInfo> groupInfoList = NetManager.Instance().userData.competitionGroupInfoList;
        // An index past the end leaves the row and id unchanged.
        if (idx >= groupInfoList.Count)
            return;

        this.id = idx;

        CompetitionGroupInfo groupInfo = groupInfoList[idx];

        this.title.text = groupInfo.groupname;
        if (groupInfo.teams.Count > 0 && groupInfo.teams[0].playerList.Count > 0)
        {
            CompetitionInfo.RacePlayer player = groupInfo.teams[0].playerList[0];
            this.name1.text = player.nickname;
            // The local player is matched by nickname and shown in red; the else branch puts the
            // default colour back so a red highlight from an earlier bind of this item does not
            // stay.
            if(player.nickname == NetManager.Instance().userData.nickname)
            {
                this.name1.color = Color.red;
            }
            else
            {
                this.name1.color = this.originColor;
            }
            this.icon1.GetComponent<AsyncImageDownload>().SetAsyncCircleImage(player.iconurl, this.icon1);
        }
        // When the second team or its player is missing, the right side shows "?" as the opponent
        // name.
        if (groupInfo.teams.Count > 1 && groupInfo.teams[1].playerList.Count > 0)
        {
            CompetitionInfo.RacePlayer player = groupInfo.teams[1].playerList[0];
            this.name2.text = player.nickname;
            if (player.nickname == NetManager.Instance().userData.nickname)
            {
                this.name2.color = Color.red;
            }
            else
            {
                this.name2.color = this.originColor;
            }
            this.icon1.GetComponent<AsyncImageDownload>().SetAsyncCircleImage(player.iconurl, this.icon2);
        }
        else
            this.name2.text = "?";

        // For a finished group with two teams, the score is "wins0:wins1" and each side gets the
        // win sprite when its nRise is above zero, otherwise the lose sprite.
        if(groupInfo.bOver)//两队都比赛完了
        {
            if(groupInfo.teams.Count > 1)
            {
                this.score.text = string.Format("{0}:{1}", groupInfo.teams[0].winCount, groupInfo.teams[1].winCount);
                this.result1.gameObject.SetActive(true);
                this.result2.gameObject.SetActive(true);

                if (this.dlg == null)
                    this.dlg = transform.parent.parent.parent.GetComponent<CompetitionSubScheduleDlg>();

                if (this.dlg != null)
                {
                    if (groupInfo.teams[0].nRise > 0)
                        this.result1.sprite = this.dlg.sprWin;
                    else
                        this.result1.sprite = this.dlg.sprLose;
                    if (groupInfo.teams[1].nRise > 0)
                        this.result2.sprite = this.dlg.sprWin;
                    else
                        this.result2.sprite = this.dlg.sprLose;
                }
            }
            else if (groupInfo.teams.Count > 0)//升级赛和最后一局
            {
                this.score.text = string.Format("{0}:{1}", groupInfo.teams[0].winCount, 0);
                this.result1.gameObject.SetActive(true);
                this.result2.gameObject.SetActive(true);

                if (this.dlg == null)
                    this.dlg = transform.parent.parent.parent.GetComponent<CompetitionSubScheduleDlg>();

                if (this.dlg != null)
                {
                    this.result1.sprite = this.dlg.sprWin;
                    this.result2.sprite = this.dlg.sprLose;
                }
            }

        }
        else
        {
            // An unfinished match shows a live score only once either team has at least one win,
            // e.g. 1:0. Otherwise it shows the not-played text, and both result images are hidden.
            if(groupInfo.teams.Count > 1 && (groupInfo.teams[0].winCount > 0 || groupInfo.teams[1].winCount > 0))
                this.score.text = string.Format("{0}:{1}", groupInfo.teams[0].winCount, groupInfo.teams[1].winCount);  
            else  
                this.score.text = "未比赛";

            this.result1.gameObject.SetActive(false);
            this.result2.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// index picks the team, 0 for the left icon and 1 for the right. Nothing happens when that
    /// team or its first player is absent.
    /// </summary>
    public void OnClick_Icon(int index)
    {
        List<CompetitionGroupInfo> groupInfoList = NetManager.Instance().userData.competitionGroupInfoList;
        if (id >= groupInfoList.Count)
            return;

        CompetitionGroupInfo groupInfo = groupInfoList[id];
        if (groupInfo.teams.Count > index && groupInfo.teams[index].playerList.Count > 0)
        {
            // 主界面->比赛->赛程界面(点击头像，去查看玩家信息的界面，返回时不用向左移动直接保留在比赛界面中)
            CommonFunc.ShowOtherPlayerDlg(HallPageEnum.Competition);

            // Requests the tapped player's info by userid after the other-player dialog is opened
            // with Competition as its return page.
            WebSendMessage.Instance().SendQueryUserInfoService(groupInfo.teams[index].playerList[0].userid);
            // Hides the schedule panel, which is the fourth ancestor of this row.
            transform.parent.parent.parent.parent.gameObject.SetActive(false);//关闭赛程界面
        }
    }
}
