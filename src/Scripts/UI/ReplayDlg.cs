/*
 * Replays a recorded game by handing the stored message list, one entry per step, to the in-game
 * message receiver on an Invoke timer, while showing progress and the comments posted at the
 * current step. PlayNextMsg itself schedules nothing; the next step waits for a call to
 * PlayReplayMsgByGame. The step number throughout is msgIndex - 2, and recommended recordings
 * (recordid > 0) add likes and comments that go to the server and into the local record at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 战报回放控制（Prefabs/UI/Replay）
/// </summary>
public class ReplayDlg : MonoBehaviour
{
    // 回放结束后回到 Login 场景（否则回到大厅）
    public static bool bGoBackLogin;

    // 下一条要播放的消息（0 为房间信息，1 为房间成员，已在 CommonFunc.ReplayStart 中处理）
    private int msgIndex = 2;

    public void StartPlay()
    {
        // Drops a step still pending from an earlier run, so a restart never feeds an old message
        // after the reset.
        CancelInvoke("PlayNextMsg");
        msgIndex = 2;
        RecommendRecordInfo info = NetManager.Instance().userData.curRecommendRecordInfo;
        // 推荐录像才有点赞、弹幕
        transform.Find("ReplayRoot/Recommend").gameObject.SetActive(info.recordid > 0);
        if (info.recordid > 0)
        {
            transform.Find("ReplayRoot/Recommend/ButtonSupport").GetComponent<Button>().interactable = true;
            RefreshSupport();
            WebSendMessage.Instance().SendAddGameRecordPlay(info.recordid);
        }
        ShowStep();
        PlayReplayMsgByGame(1f);
    }

    /// <summary>
    /// 取出下一条回放消息，播完返回空串
    /// </summary>
    public string GetReplayMsg()
    {
        List<string> msgList = NetManager.Instance().userData.replayNetMsgList;
        if (msgIndex >= msgList.Count)
        {
            return string.Empty;
        }
        // msgIndex advances only when a message is returned, so past the end every call keeps
        // returning empty; with just the two header entries the first call is already empty.
        return msgList[msgIndex++];
    }

    /// <summary>
    /// 上一条消息播完后，隔 time 秒播放下一条
    /// </summary>
    public void PlayReplayMsgByGame(float time)
    {
        CancelInvoke("PlayNextMsg");
        // Cancelling first keeps at most one step pending: a second call within the delay restarts
        // the wait instead of queuing another step.
        Invoke("PlayNextMsg", time);
    }

    private void PlayNextMsg()
    {
        string msg = GetReplayMsg();
        if (string.IsNullOrEmpty(msg))
        {
            PlayFinalReplayMsg();
            return;
        }
        // Runs after GetReplayMsg advanced msgIndex, so the count includes the message being
        // played: entry 2 of a 10-entry list shows 1/8, entry 9 shows 8/8.
        ShowStep();
        NetManager.Instance().netRecvMsg.RecvMessageInGame(msg);
    }

    /// <summary>
    /// 回放结束
    /// </summary>
    public void PlayFinalReplayMsg()
    {
        CancelInvoke("PlayNextMsg");
        // Moving msgIndex to the end makes any later step find nothing and end again, rather than
        // resume.
        msgIndex = NetManager.Instance().userData.replayNetMsgList.Count;
        transform.Find("ReplayRoot/TextProgress").GetComponent<Text>().text = "回放结束";
    }

    // 进度与本步的弹幕
    private void ShowStep()
    {
        // Max keeps the total at 0 rather than negative when the list has fewer than two entries.
        int total = System.Math.Max(NetManager.Instance().userData.replayNetMsgList.Count - 2, 0);
        transform.Find("ReplayRoot/TextProgress").GetComponent<Text>().text = string.Format("{0}/{1}", msgIndex - 2, total);
        string comments = string.Empty;
        foreach (RecommendRecordInfo.Comment comment in NetManager.Instance().userData.curRecommendRecordInfo.commentList)
        {
            // Matches the step number that OnClick_Support and OnClick_Comment store, so a comment
            // posted at step 3 shows whenever step 3 is on screen.
            if (comment.step == msgIndex - 2)
            {
                comments += string.Format("{0}：{1}\n", comment.nickname, comment.comment);
            }
        }
        transform.Find("ReplayRoot/Recommend/TextComment").GetComponent<Text>().text = comments.TrimEnd('\n');
    }

    private void RefreshSupport()
    {
        int count = NetManager.Instance().userData.curRecommendRecordInfo.supportList.Count;
        transform.Find("ReplayRoot/Recommend/ButtonSupport/Text").GetComponent<Text>().text = string.Format("{0}赞", count);
    }

    /// <summary>
    /// 点赞（每次回放一次）
    /// </summary>
    public void OnClick_Support()
    {
        AudioManager.Instance().PlayBtnClick();
        RecommendRecordInfo info = NetManager.Instance().userData.curRecommendRecordInfo;
        // The like is tied to the current step and added to the local list at once, so the count
        // shown rises without waiting for the server.
        WebSendMessage.Instance().SendAddGameRecordSupport(info.recordid, msgIndex - 2);
        RecommendRecordInfo.Support support = new RecommendRecordInfo.Support();
        support.userid = NetManager.Instance().userData.userid;
        support.recordid = info.recordid;
        support.step = msgIndex - 2;
        info.supportList.Add(support);
        RefreshSupport();
        // Only StartPlay re-enables the button, which is what limits a user to one like per
        // playback.
        transform.Find("ReplayRoot/Recommend/ButtonSupport").GetComponent<Button>().interactable = false;
    }

    /// <summary>
    /// 发送弹幕
    /// </summary>
    public void OnClick_Comment()
    {
        AudioManager.Instance().PlayBtnClick();
        InputField input = transform.Find("ReplayRoot/Recommend/InputComment").GetComponent<InputField>();
        if (string.IsNullOrEmpty(input.text))
        {
            return;
        }
        RecommendRecordInfo info = NetManager.Instance().userData.curRecommendRecordInfo;
        WebSendMessage.Instance().SendAddGameRecordComment(info.recordid, msgIndex - 2, input.text);
        RecommendRecordInfo.Comment comment = new RecommendRecordInfo.Comment();
        comment.userid = NetManager.Instance().userData.userid;
        comment.nickname = NetManager.Instance().userData.nickname;
        comment.recordid = info.recordid;
        comment.step = msgIndex - 2;
        comment.comment = input.text;
        info.commentList.Add(comment);
        input.text = string.Empty;
        ShowStep();
    }

    /// <summary>
    /// 退出回放
    /// </summary>
    public void OnClick_Exit()
    {
        AudioManager.Instance().PlayBtnClick();
        CancelInvoke("PlayNextMsg");
        CommonFunc.ReturnSceneFromReplay();
    }
}
