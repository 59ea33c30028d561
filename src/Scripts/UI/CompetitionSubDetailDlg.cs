/*
 * Fills the race detail panel from one CompetitionInfo: a podium of up to three rewarded players,
 * shown only when the current step has type 2; reward text for up to three ranks; a schedule with
 * each step's start and end times; and the rule text. Refresh sets all the texts and then starts a
 * coroutine that waits one frame and resizes the schedule box, the rule box and their vertical
 * layout to fit the text. The race stays stored so that tapping a podium icon can open that
 * player's profile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CompetitionSubDetailDlg : MonoBehaviour
{
    [Header("-- Result --")]
    [SerializeField] Transform result;
    [SerializeField] Transform player1;
    [SerializeField] Transform player2;
    [SerializeField] Transform player3;

    [Header("-- Reward --")]
    [SerializeField] Text reward1;
    [SerializeField] Text reward2;
    [SerializeField] Text reward3;

    [Header("-- Arrangement --")]
    [SerializeField] Transform transArrange;
    [SerializeField] Text arrange;

    [Header("-- Rule --")]
    [SerializeField] Transform transRule;
    [SerializeField] Text rule;

    /// <summary>
    /// Set by Refresh; until the first Refresh, OnClick_Icon does nothing.
    /// </summary>
    CompetitionInfo curInfo = null;

    /// <summary>
    /// id is the podium slot and indexes rewardPlayerList; slots past the end of the list are
    /// ignored.
    /// </summary>
    public void OnClick_Icon(int id)
    {
        if (curInfo == null)
        {
            return;
        }

        if (curInfo.rewardPlayerList.Count > id)
        {
            CompetitionInfo.RewardPlayer player = curInfo.rewardPlayerList[id];

            // Opens the other-player dialog tagged with the competition page, requests that user's
            // info, then hides this panel's parent.
            CommonFunc.ShowOtherPlayerDlg(HallPageEnum.Competition);
            WebSendMessage.Instance().SendQueryUserInfoService(player.userid);
            transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fills podium slot r through named children; each reward icon and its number are shown only
    /// when that amount is positive.
    /// </summary>
    void RefreshResultPlayer(CompetitionInfo.RewardPlayer p, Transform r)
    {
        Transform head = r.Find("ImageIcon");
        CircleImage circleImage = head.GetComponent<CircleImage>();
        head.GetComponent<AsyncImageDownload>().SetAsyncCircleImage(p.iconurl, circleImage);

        Transform tName = r.Find("TextName");
        tName.GetComponent<Text>().text = p.nickname;

        Transform stone = r.Find("TextDiamondNum");
        stone.GetComponent<Text>().text = p.rewardstone.ToString();

        Transform gold = r.Find("TextGold");
        gold.GetComponent<Text>().text = p.rewardgold.ToString();

        Transform money = r.Find("TextMoney");
        money.GetComponent<Text>().text = p.rewardcash.ToString();

        r.Find("ImageDiamond").gameObject.SetActive(p.rewardstone > 0);
        stone.gameObject.SetActive(p.rewardstone > 0);
        r.Find("ImageGold").gameObject.SetActive(p.rewardgold > 0);
        gold.gameObject.SetActive(p.rewardgold > 0);
        r.Find("ImageMoney").gameObject.SetActive(p.rewardcash > 0);
        money.gameObject.SetActive(p.rewardcash > 0);
    }

    void RefreshResult(CompetitionInfo c)
    {
        int stepType = 0;
        // There is no break, so the last step with the current id sets the type; with no match it
        // stays 0 and the results block is hidden.
        for (int i = 0; i < c.raceStepList.Count; i++)
        {
            if (c.raceStepList[i].stepid == c.raceInfo.currentstepid)
            {
                stepType = c.raceStepList[i].steptype;
            }
        }

        result.gameObject.SetActive(stepType == 2);

        // Slots follow rewardPlayerList order and are hidden when the list is shorter; e.g. two
        // entries show Player1 and Player2 and hide Player3.
        if (c.rewardPlayerList.Count > 0)
        {
            CompetitionInfo.RewardPlayer p = c.rewardPlayerList[0];
            RefreshResultPlayer(p, player1);
            result.Find("ImageBg/Player1").gameObject.SetActive(true);
        }
        else
        {
            result.Find("ImageBg/Player1").gameObject.SetActive(false);
        }

        if (c.rewardPlayerList.Count > 1)
        {
            CompetitionInfo.RewardPlayer p = c.rewardPlayerList[1];
            RefreshResultPlayer(p, player2);
            result.Find("ImageBg/Player2").gameObject.SetActive(true);
        }
        else
        {
            result.Find("ImageBg/Player2").gameObject.SetActive(false);
        }

        if (c.rewardPlayerList.Count > 2)
        {
            CompetitionInfo.RewardPlayer p = c.rewardPlayerList[2];
            RefreshResultPlayer(p, player3);
            result.Find("ImageBg/Player3").gameObject.SetActive(true);
        }
        else
        {
            result.Find("ImageBg/Player3").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Joins the positive amounts in the order stone, gold, cash, with " + " only between them;
    /// e.g. stone 0, gold 500, cash 10 gives "&lt;rank&gt;奖励: 500金币 + 10RMB", and all zeros leave
    /// just the prefix.
    /// </summary>
    void RefreshRewardTxt(Text t, string rankName, int stone, int gold, int cash)
    {
        string str = string.Format("{0}奖励:", rankName);
        if (stone > 0)
        {
            str = string.Format("{0} {1}钻石", str, stone);
        }

        if (gold > 0)
        {
            if (stone <= 0)
            {
                str = string.Format("{0} {1}金币", str, gold);
            }
            else
            {
                str = string.Format("{0} + {1}金币", str, gold);
            }
        }

        if (cash > 0)
        {
            if (stone <= 0 && gold <= 0)
            {
                str = string.Format("{0} {1}RMB", str, cash);
            }
            else
            {
                str = string.Format("{0} + {1}RMB", str, cash);
            }
        }

        t.text = str;
    }

    public void Refresh(CompetitionInfo c)
    {
        curInfo = c;

        RefreshResult(c);

        // Reward lines follow raceRewardList order, up to three, and lines for missing ranks are
        // hidden.
        if (c.raceRewardList.Count > 0)
        {
            RefreshRewardTxt(reward1, c.raceRewardList[0].rankname, c.raceRewardList[0].rewardstone, c.raceRewardList[0].rewardgold, c.raceRewardList[0].rewardcash);
            reward1.gameObject.SetActive(true);
        }
        else
        {
            reward1.gameObject.SetActive(false);
        }

        if (c.raceRewardList.Count > 1)
        {
            RefreshRewardTxt(reward2, c.raceRewardList[1].rankname, c.raceRewardList[1].rewardstone, c.raceRewardList[1].rewardgold, c.raceRewardList[1].rewardcash);
            reward2.gameObject.SetActive(true);
        }
        else
        {
            reward2.gameObject.SetActive(false);
        }

        if (c.raceRewardList.Count > 2)
        {
            RefreshRewardTxt(reward3, c.raceRewardList[2].rankname, c.raceRewardList[2].rewardstone, c.raceRewardList[2].rewardgold, c.raceRewardList[2].rewardcash);
            reward3.gameObject.SetActive(true);
        }
        else
        {
            reward3.gameObject.SetActive(false);
        }

        string arrangeStr = string.Empty;
        // Each step adds a start line and an end line under its title; the first step begins the
        // string and later ones are appended after a newline, so with no steps the text is empty.
        for (int i = 0; i < c.raceStepList.Count; i++)
        {
            System.DateTime start = CommonFunc.ConvertJavaLongtimeToDatetime(c.raceStepList[i].starttime);
            System.DateTime end = CommonFunc.ConvertJavaLongtimeToDatetime(c.raceStepList[i].endtime);
            if (i == 0)
            {
                arrangeStr = string.Format("[{0}] 开始时间: {1}\n[{2}] 结束时间: {3}", c.raceStepList[i].title, start.ToString("yyyy/MM/dd HH:mm:ss"), c.raceStepList[i].title, end.ToString("yyyy/MM/dd HH:mm:ss"));
            }
            else
            {
                arrangeStr = string.Format("{0}\n[{1}] 开始时间: {2}\n[{3}] 结束时间: {4}", arrangeStr, c.raceStepList[i].title, start.ToString("yyyy/MM/dd HH:mm:ss"), c.raceStepList[i].title, end.ToString("yyyy/MM/dd HH:mm:ss"));
            }
        }
        arrange.text = arrangeStr;

        rule.text = c.raceInfo.rule;

        // StartCoroutine needs an active object; OnClick_Detail activates this panel before
        // calling Refresh.
        StartCoroutine(RefreshArrangeHeight());
    }

    IEnumerator RefreshArrangeHeight()
    {
        // Waits one frame so the new texts are measured before the boxes are resized.
        yield return null;

        // 计算并设置赛程文字的窗口大小，窗口高度=文字高度+76
        RectTransform rt = transArrange.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, arrange.preferredHeight + 76);

        // 计算并设置规则文字的窗口大小，窗口高度=文字高度+70
        rt = transRule.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, rule.preferredHeight + 70);

        // 重算布局尺寸
        transArrange.parent.GetComponent<VerticalLayoutGroup>().SetLayoutVertical();

        // 计算layout里各个窗口高度之和
        float fH = 0;
        // Sums the heights of active children only, so a hidden results block adds nothing; e.g.
        // 300, 200 and 150 give a parent height of 670 with the 20 padding.
        for (int i = 0; i < transArrange.parent.childCount; i++)
        {
            Transform t = transArrange.parent.GetChild(i);
            if (t.gameObject.activeSelf)
            {
                rt = t.GetComponent<RectTransform>();
                fH += rt.sizeDelta.y;
            }
        }

        // 设置layout的窗口大小
        rt = transArrange.parent.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, fH+20);
    }
}
