using System;
using UnityEngine;

/// <summary>
/// 实时语音控制：麦克风/扬声器开关、语音房间（"{gameid}_{roomid}"）、旁观模式、成员说话状态刷新回调。
/// 需要时创建，跨场景保留。这里没有 GVoice 引擎，不收发音频。
/// </summary>
public class GVoiceController : MonoBehaviour
{
    private static GVoiceController instance;

    private bool micOn;
    private bool speakerOn = true;
    private bool watchMode;
    private string roomName;
    private Action refreshCallback;

    public static GVoiceController Instance()
    {
        if (instance == null)
        {
            GameObject obj = new GameObject("GVoiceController");
            DontDestroyOnLoad(obj);
            instance = obj.AddComponent<GVoiceController>();
        }
        return instance;
    }

    /// <summary>
    /// 登录后初始化：麦克风关，扬声器开
    /// </summary>
    public void Setup()
    {
        micOn = false;
        speakerOn = true;
    }

    public void JoinRoom(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return;
        }
        roomName = name;
    }

    public void QuitRoom()
    {
        roomName = null;
        micOn = false;
    }

    public bool SwitchMic()
    {
        // 旁观时不能发言
        micOn = !micOn && !watchMode;
        return micOn;
    }

    public bool SwitchSpeaker()
    {
        speakerOn = !speakerOn;
        return speakerOn;
    }

    public bool GetMicStatus()
    {
        return micOn;
    }

    public bool GetSpeakerStatus()
    {
        return speakerOn;
    }

    public void SetWatchMode(bool watch)
    {
        watchMode = watch;
        if (watch)
        {
            micOn = false;
        }
    }

    /// <summary>
    /// 成员说话状态变化时的界面刷新
    /// </summary>
    public void InitCallback(Action callback)
    {
        refreshCallback = callback;
    }

    public void ResetCallback()
    {
        refreshCallback = null;
    }

    public void HandleApplicationPause(bool pause)
    {
        // 语音引擎的暂停/恢复；没有引擎，无事可做
    }
}
