/*
 * Downloads a replay file, splits its JSON array into one string per message and starts replay
 * playback with them, after checking that the game id is supported. Download errors and files with
 * fewer than two entries show a message and stop without touching the stored replay list.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 下载战报（Prefabs/UI/LoadReplay）
/// </summary>
public class LoadReplay : MonoBehaviour
{
    public void StartLoad(string url, int gameid)
    {
        if (!CommonFunc.CompareGameType(gameid))
        {
            CommonFunc.ShowMessage("暂时无法查看该战报，请稍后再试");
            return;
        }
        StartCoroutine(Load(url, gameid));
    }

    // 战报文件是一个 JSON 数组：[0] 房间信息，[1] 房间成员消息（101），之后是游戏服务器的消息
    private IEnumerator Load(string url, int gameid)
    {
        CommonFunc.ShowLoadingDlg();
        WWW www = new WWW(url);
        yield return www;
        CommonFunc.CloseLoadingDlg();
        if (!string.IsNullOrEmpty(www.error))
        {
            CommonFunc.ShowMessage("战报下载失败，请稍后再试");
            yield break;
        }

        List<string> msgList = new List<string>();
        try
        {
            JsonData jsData = JsonMapper.ToObject(www.text);
            for (int i = 0; i < jsData.Count; i++)
            {
                // String elements are kept as they are; objects and other values are serialized
                // back to JSON text.
                msgList.Add(jsData[i].GetJsonType() == JsonType.String ? (string)jsData[i] : jsData[i].ToJson());
            }
        }
        catch (System.Exception)
        {
            // A parse error empties the list, so the count check below reports it.
            msgList.Clear();
        }
        if (msgList.Count < 2)
        {
            CommonFunc.ShowMessage("数据解析失败，请稍后再试");
            yield break;
        }

        NetManager.Instance().userData.gameid = gameid;
        NetManager.Instance().userData.replayNetMsgList.Clear();
        NetManager.Instance().userData.replayNetMsgList.AddRange(msgList);
        CommonFunc.ReplayStart();
    }
}
