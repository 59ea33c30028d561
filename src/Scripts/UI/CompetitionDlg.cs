/*
 * Controls the competition list screen: it asks the server for the race list when shown, rebuilds
 * the looping scroll list from competitionInfoList on Refresh, and every 10 seconds tells each
 * CompetitionItem cell to redraw its countdown. The return button closes the detail panel first,
 * then the schedule panel, and only then clears the competition data and loads the Hall scene.
 * Sign-up takes two steps: a CompetitionItem calls ShowAskSignUpDlg, which stores the race and
 * shows a cost prompt, and the confirm button sends the sign-up request for that stored race.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class CompetitionDlg : MonoBehaviour
{
    [SerializeField] GameObject detail;
    [SerializeField] GameObject schedule;
    [SerializeField] GameObject askSignUp;

    public Sprite[] sprItemBg;
    public Sprite[] sprGameIcon;

    /// <summary>
    /// Created once and reused on every loop of RefreshTimeLeft.
    /// </summary>
    WaitForSeconds wait10sec = new WaitForSeconds(10.0f);

    /// <summary>
    /// Set by ShowAskSignUpDlg and read by the confirm handler, so confirm works only after a
    /// prompt has been shown.
    /// </summary>
    CompetitionInfo curInfo = null;

    void OnEnable()
    {
        // Requests the race list a quarter second after the panel becomes active.
        Invoke("OnDragDownEnd", 0.25f);
        // Started by name so that OnDisable can stop it with the same string.
        StartCoroutine("RefreshTimeLeft");
    }

    void OnDisable()
    {
        StopCoroutine("RefreshTimeLeft");
    }

    void Start()
    {
        Canvas.ForceUpdateCanvases();
    }

    public void OnClick_Return()
    {
        AudioManager.Instance().PlayBtnClick();
        if (detail.activeSelf)
        {
            detail.SetActive(false);
        }
        else if(schedule.activeSelf)
        {
            schedule.SetActive(false);
        }
        else
        {
            // 重置比赛数据
            NetManager.Instance().userData.ResetCompetitionData();
            SceneManager.LoadScene("Hall");
        }
    }

    public void OnClick_AskSignUpDlgConfirm()
    {
        // Currency code sent with sign-up: 2 when there is a stone cost, else 1 for gold, else 0;
        // stone wins when both are set, matching the prompt text.
        int assetType = 0;
        if (curInfo.raceInfo.signcoststone > 0)
        {
            assetType = 2;
        }
        else if (curInfo.raceInfo.signcostgold > 0)
        {
            assetType = 1;
        }

        WebSendMessage.Instance().SendSignUpRaceService(curInfo.raceInfo.raceid, assetType);

        AudioManager.Instance().PlayBtnClick();
        askSignUp.SetActive(false);
    }

    public void OnClick_AskSignUpDlgCancel()
    {
        AudioManager.Instance().PlayBtnClick();
        askSignUp.SetActive(false);
    }

    public void ShowAskSignUpDlg(CompetitionInfo c)
    {
        curInfo = c;
        askSignUp.SetActive(true);

        Transform txtContent = askSignUp.transform.Find("TextContent");
        if (curInfo.raceInfo.signcoststone > 0)
        {
            txtContent.GetComponent<Text>().text = string.Format("需要花费{0}钻石，确定报名？", curInfo.raceInfo.signcoststone);
        }
        else if (curInfo.raceInfo.signcostgold > 0)
        {
            txtContent.GetComponent<Text>().text = string.Format("需要花费{0}金币，确定报名？", curInfo.raceInfo.signcostgold);
        }
        else
        {
            txtContent.GetComponent<Text>().text = "不需要花费任何钻石、金币，确定报名？";
        }
    }

    public void Refresh()
    {
        Transform t = transform.Find("Loop Vertical Scroll Rect");

        // Old cells are cleared before the new count is set, so the list is rebuilt from the
        // current competitionInfoList.
        t.GetComponent<SG.InitOnStart>().ClearScrollView();
        t.GetComponent<UnityEngine.UI.LoopVerticalScrollRect>().totalCount = NetManager.Instance().userData.competitionInfoList.Count;
        t.GetComponent<SG.InitOnStart>().Refresh();
    }

    IEnumerator RefreshTimeLeft()
    {
        // Ends once the object is no longer active; OnDisable also stops it.
        while (gameObject.activeSelf)
        {
            yield return wait10sec;

            // 刷新比赛剩余时间
            Transform content = transform.Find("Loop Vertical Scroll Rect/Content");
            // Only cells that currently exist as children under Content are updated.
            for (int i = 0; i < content.childCount; i++)
            {
                Transform t = content.GetChild(i);
                CompetitionItem item = t.GetComponent<CompetitionItem>();
                if (item != null)
                {
                    item.RefreshTime();
                }
            }
        }
    }

    // 滚动列表拉到顶部
    public void OnDragDownEnd()
    {
        WebSendMessage.Instance().SendGetRaceListService();
    }

    // 滚动列表拉到底部
    public void OnDragUpEnd()
    {
        WebSendMessage.Instance().SendGetRaceListService();
    }
}
