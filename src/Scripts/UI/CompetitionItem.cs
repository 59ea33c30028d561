/*
 * Draws one row of the competition list and runs its action button. ScrollCellIndex reads the race
 * at the given index in competitionInfoList, finds its current step to get the title, end time and
 * step type, and checks whether the local user is the race's player. From those it picks one of
 * five actions and sets the button's label and whether it can be clicked. RefreshTime turns the
 * stored end time into a countdown and is also called every 10 seconds by CompetitionDlg. The
 * click handlers reuse the stored index and reach CompetitionDlg and the sibling panels through
 * the third ancestor transform.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class CompetitionItem : MonoBehaviour
{
    [SerializeField] Image imageBg;
	[SerializeField] Text title;
	[SerializeField] Text stopTime;
	[SerializeField] Text process;
	[SerializeField] Text myStatus;
    [SerializeField] Text myRow;
    [SerializeField] GameObject btnSchedule;
    [SerializeField] Button btnAction;
    [SerializeField] Text action;
    [SerializeField] Image gameIcon;

    /// <summary>
    /// Found on the first ScrollCellIndex at the third ancestor; if that ancestor has no
    /// CompetitionDlg, it stays null and the game icon and background are not set.
    /// </summary>
    CompetitionDlg dlg = null;

    /// <summary>
    /// Index of the drawn race in competitionInfoList; every click handler looks the race up by it.
    /// </summary>
    int id = 0;
	/// <summary>
	/// Java-style long time of the current step's end, or the race's create time when no step
	/// matches; converted with ConvertJavaLongtimeToDatetime.
	/// </summary>
	long endTime = 0;
    /// <summary>
    /// True when the race's current step id was found in its step list; it decides the sign-up
    /// button state and the wording after the deadline.
    /// </summary>
    bool bProcessing = false;

    enum enumActionType
    {
        eSignUp,
        eCompete,
        eWatch,
        eGetReward,
        eOver
    }

    enumActionType actionType = enumActionType.eSignUp;

    void ScrollCellIndex(int idx)
    {
        List<CompetitionInfo> cList = NetManager.Instance().userData.competitionInfoList;
        if (idx >= cList.Count)
        {
            return;
        }
        id = idx;

        CompetitionInfo c = cList[id];
        CompetitionInfo.RaceInfo rc = c.raceInfo;

        title.text = rc.title;

        // process
        string progressTitle = "赛事准备中";
        // Defaults kept when no step matches: the preparing title, the create time, and step type
        // 0 (sign-up).
        endTime = rc.createtime;
        int stepType = 0;
        // Passes the endTime field by ref, so GetProcessStatus writes the field directly.
        bProcessing = GetProcessStatus(c, rc.currentstepid, ref progressTitle, ref endTime, ref stepType);
        process.text = string.Format("比赛进度：{0}", progressTitle);
        RefreshTime();

        // my status
        string myStatusTxt = "未参赛";
        string myGroupTxt = "未分组";
        bool bGoNext = false;
        // bInRace is true only when the race's single racePlayer is the local user; bGoNext is
        // then true when isrise is 0.
        bool bInRace = GetMyStatus(c, ref myStatusTxt, ref myGroupTxt, ref bGoNext);
        myStatus.text = string.Format("我的状态：{0}", myStatusTxt);
        myRow.text = string.Format("我的分组：{0}", myGroupTxt);

        // action button
        switch (stepType)
        {
            case 0:  // 报名
                actionType = enumActionType.eSignUp;
                action.text = "报名参赛";
                // Sign-up is clickable only when the current step was found; when a missing step
                // falls back to type 0, the button stays disabled.
                btnAction.interactable = bProcessing;
                break;
            case 1:  // 比赛
                btnAction.interactable = true;
                // Only a participant whose isrise is 0 may compete; everyone else is offered to
                // watch.
                if (bInRace && bGoNext)
                {
                    actionType = enumActionType.eCompete;
                    action.text = "开始比赛";
                }
                else
                {
                    actionType = enumActionType.eWatch;
                    action.text = "赛场观战";
                }
                break;
            case 2:  // 已结束
                if (bInRace)
                {
                    actionType = enumActionType.eGetReward;
                    action.text = "领取奖励";
                }
                else
                {
                    actionType = enumActionType.eOver;
                    action.text = "比赛已结束";
                }

                bool bClickable = false;
                // Enabled only if the user appears in rewardPlayerList, so a participant with no
                // reward entry sees the reward label greyed out.
                for (int i = 0; i < c.rewardPlayerList.Count; i++)
                {
                    if (c.rewardPlayerList[i].userid == NetManager.Instance().userData.userid)
                    {
                        bClickable = true;
                        break;
                    }
                }
                btnAction.interactable = bClickable;
                break;
        }

        // The schedule button appears only while the race is in progress.
        btnSchedule.SetActive(stepType == 1);

        if (dlg == null)
        {
            dlg = transform.parent.parent.parent.GetComponent<CompetitionDlg>();
        }

        if (dlg != null)
        {
            // Game ids 1 to 14 map to sprGameIcon[0] to [13]; e.g. gameid 3 uses index 2, and
            // other ids keep the current sprite.
            if (rc.gameid > 0 && rc.gameid <15)
            {
                gameIcon.sprite = dlg.sprGameIcon[rc.gameid - 1];
            }

            // Backgrounds cycle by row index: with 3 sprites, rows 0, 1, 2 and 3 get sprites 0, 1,
            // 2 and 0.
            int iconId = id % dlg.sprItemBg.Length;
            imageBg.sprite = dlg.sprItemBg[iconId];
        }
    }

    public void RefreshTime()
    {
        System.DateTime endTimeDate = CommonFunc.ConvertJavaLongtimeToDatetime(endTime);
        System.DateTime curDateTime = DateTime.Now;
        // Shows whole days, hours and minutes and drops the seconds; e.g. 1 day 2 h 30 min 45 s
        // left shows 1天2小时30分.
        if (endTimeDate > curDateTime)
        {
            // 时间结束前显示倒计时
            System.TimeSpan timeS = endTimeDate - curDateTime;
            stopTime.text = string.Format("本轮剩余时间：{0}天{1}小时{2}分", timeS.Days, timeS.Hours, timeS.Minutes);
        }
        else
        {
            // 时间截止后显示提示文字
            if (bProcessing)
            {
                stopTime.text = "本轮时间已截止";
            }
            else
            {
                stopTime.text = "本轮时间还未开始";
            }
        }
    }

    /// <summary>
    /// Writes the title, end time and type of the first step whose stepid equals curStepID and
    /// returns true; when none match, it leaves the ref arguments unchanged and returns false.
    /// </summary>
    bool GetProcessStatus(CompetitionInfo c, int curStepID, ref string strTitle, ref long endTime, ref int stepType)
    {
        for(int i=0; i< c.raceStepList.Count; i++)
        {
            if (c.raceStepList[i].stepid == curStepID)
            {
                strTitle = c.raceStepList[i].title;
                endTime = c.raceStepList[i].endtime;
                stepType = c.raceStepList[i].steptype;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// myGroup keeps its default when groupname is null; myStatus is always taken from the race
    /// player.
    /// </summary>
    bool GetMyStatus(CompetitionInfo c, ref string myStatus, ref string myGroup, ref bool bGoNext)
    {
        int uid = NetManager.Instance().userData.userid;
        if (c.racePlayer.userid == uid)
        {
            bGoNext = (c.racePlayer.isrise == 0);
            myStatus = c.racePlayer.status;
            if (c.racePlayer.groupname != null)
            {
                myGroup = c.racePlayer.groupname;
            }
            return true;
        }
        else
        {
            bGoNext = false;
            return false;
        }
    }

    public void OnClick_Schedule()
    {
        Transform content = transform.parent.parent.parent;
        // The schedule panel is activated before the index check.
        Transform scheduleDlg = content.Find("Schedule");
        scheduleDlg.gameObject.SetActive(true);

        List<CompetitionInfo> cList = NetManager.Instance().userData.competitionInfoList;
        if (id >= cList.Count)
        {
            return;
        }

        CompetitionInfo c = cList[id];
        // Requests the group data for this race by its raceid.
        WebSendMessage.Instance().SendGetRaceGroupService(c.raceInfo.raceid);
    }

    public void OnClick_Detail()
    {
        // content
        Transform content = transform.parent.parent.parent;

        // detail dialog
        Transform detailDlg = content.Find("Detail Scroll View");
        detailDlg.gameObject.SetActive(true);

        List<CompetitionInfo> cList = NetManager.Instance().userData.competitionInfoList;
        if (id >= cList.Count)
        {
            return;
        }

        CompetitionInfo c = cList[id];

        // Hands the race to the detail panel, which fills results, rewards, schedule and rules.
        detailDlg.GetComponent<CompetitionSubDetailDlg>().Refresh(c);
    }

    public void OnClick_Action()
    {
        List<CompetitionInfo> cList = NetManager.Instance().userData.competitionInfoList;
        // Uses the index stored by the last ScrollCellIndex.
        CompetitionInfo c = cList[id];

        switch (actionType)
        {
            case enumActionType.eSignUp:  // sign up
                Transform content = transform.parent.parent.parent;
                content.GetComponent<CompetitionDlg>().ShowAskSignUpDlg(c);
                break;
            case enumActionType.eCompete:  // start competition
                // Stores the race's game id before asking the server to start the race.
                NetManager.Instance().userData.competitionGameID = c.raceInfo.gameid;
                WebSendMessage.Instance().SendStartRaceService(c.raceInfo.raceid);
                break;
            case enumActionType.eWatch:  // watching competition
                // Watching sets the game id and competition mode, then loads the Hall scene
                // without a server request.
                NetManager.Instance().userData.gameid = c.raceInfo.gameid;
                NetManager.Instance().userData.competitionMode = true;
                SceneManager.LoadScene("Hall");
                break;
            case enumActionType.eGetReward:
                bool bGetReward = false;
                // Claims with the first reward entry that belongs to the user; if there is none,
                // the user is told they did not place.
                for (int i=0; i<c.rewardPlayerList.Count; i++)
                {
                    if (c.rewardPlayerList[i].userid == NetManager.Instance().userData.userid)
                    {
                        WebSendMessage.Instance().SendGetRaceRewardService(c.rewardPlayerList[i].raceid, c.rewardPlayerList[i].rewardid);
                        bGetReward = true;
                        break;
                    }
                }
                if (!bGetReward)
                {
                    CommonFunc.ShowMessage("您未获得名次，无法获得奖励");
                }
                break;
            case enumActionType.eOver:
                CommonFunc.ShowMessage("比赛已结束，敬请期待下届比赛");
                break;
        }
    }
}
