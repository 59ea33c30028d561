/*
 * Wraps a real-time voice engine in a lazily created singleton that survives scene loads. Setup
 * must run first: it resets the mic to off and the speaker to on, initializes the engine for the
 * current user id and subscribes to the join and member-voice events. Update polls the engine
 * every frame. The mic and speaker flags reach the engine only while a room name is set, and again
 * on a successful join, which also reports the voice member id to the room.
 */
using System;
using System.Collections.Generic;
using gcloud_voice;
using UnityEngine;

/// <summary>
/// 实时语音控制：麦克风/扬声器开关、语音房间（"{gameid}_{roomid}"）、旁观模式、成员说话状态刷新回调。
/// 需要时创建，跨场景保留。语音引擎为 GCloudVoice（实时模式）。
/// </summary>
public class GVoiceController : MonoBehaviour
{
    private const string AppID = "YOUR_GVOICE_APP_ID";
    private const string AppKey = "YOUR_GVOICE_APP_KEY";
    private const int TimeoutMs = 10000;

    private static GVoiceController instance;

    private GCloudVoice engine;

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
        engine = GCloudVoice.GetEngine();
        engine.SetAppInfo(AppID, AppKey, NetManager.Instance().userData.userid.ToString());
        engine.Init();
        engine.SetMode(GCloudVoiceMode.RealTime);
        // Unsubscribing first stops a repeated Setup from registering the handler twice.
        engine.OnJoinRoomComplete -= OnJoinRoomComplete;
        engine.OnJoinRoomComplete += OnJoinRoomComplete;
        engine.OnMemberVoice -= OnMemberVoice;
        engine.OnMemberVoice += OnMemberVoice;
    }

    void Update()
    {
        if (engine != null)
        {
            engine.Poll();
        }
    }

    // 进入语音房间：按当前开关打开麦克风/扬声器，把自己的语音成员ID告诉房间（117）
    private void OnJoinRoomComplete(GCloudVoiceCompleteCode code, string name, int memberID)
    {
        // Ignores failures and completions for any room other than the one last requested, such as
        // a late reply that arrives after JoinRoom switched rooms.
        if (code != GCloudVoiceCompleteCode.GV_ON_JOINROOM_SUCC || name != roomName)
        {
            return;
        }
        ApplyMic();
        ApplySpeaker();
        NetManager.Instance().netSendMsg.Send_VoiceMemberIDChange(memberID);
    }

    // 成员说话状态变化：members 为 (成员ID, 是否在说) 对
    private void OnMemberVoice(int[] members, int count)
    {
        List<RoomMemberData> memberList = NetManager.Instance().userData.roomMemberDataList;
        for (int i = 0; i < count; ++i)
        {
            // The members array is flat: entry 2*i is a member id and entry 2*i+1 is its speaking
            // flag. For example, {5,1,8,0} with count 2 marks member 5 as speaking and member 8 as
            // silent. Ids with no matching room member are skipped.
            RoomMemberData member = memberList.Find(m => m.voiceMemberID == members[2 * i]);
            if (member != null)
            {
                member.speakStatus = members[2 * i + 1] != 0;
            }
        }
        if (refreshCallback != null)
        {
            refreshCallback();
        }
    }

    private void ApplyMic()
    {
        if (engine != null && roomName != null)
        {
            if (micOn) engine.OpenMic(); else engine.CloseMic();
        }
    }

    private void ApplySpeaker()
    {
        if (engine != null && roomName != null)
        {
            if (speakerOn) engine.OpenSpeaker(); else engine.CloseSpeaker();
        }
    }

    public void JoinRoom(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return;
        }
        // Leaves the previous room first; roomName is set before the join so that
        // OnJoinRoomComplete can match the completion against it.
        if (engine != null && roomName != null)
        {
            engine.QuitRoom(roomName, TimeoutMs);
        }
        roomName = name;
        if (engine != null)
        {
            engine.JoinTeamRoom(name, TimeoutMs);
        }
    }

    public void QuitRoom()
    {
        if (engine != null && roomName != null)
        {
            engine.QuitRoom(roomName, TimeoutMs);
        }
        // With roomName cleared, later mic and speaker switches change only the flags. The mic
        // flag resets to off and the speaker flag is kept.
        roomName = null;
        micOn = false;
    }

    public bool SwitchMic()
    {
        // 旁观时不能发言
        micOn = !micOn && !watchMode;
        ApplyMic();
        return micOn;
    }

    public bool SwitchSpeaker()
    {
        speakerOn = !speakerOn;
        ApplySpeaker();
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
        // Entering watch mode forces the mic off; leaving it does not turn the mic back on.
        if (watch)
        {
            micOn = false;
            ApplyMic();
        }
    }

    /// <summary>
    /// 成员说话状态变化时的界面刷新
    /// </summary>
    public void InitCallback(Action callback)
    {
        // Only one callback is kept, and a later call replaces the earlier one.
        refreshCallback = callback;
    }

    public void ResetCallback()
    {
        refreshCallback = null;
    }

    public void HandleApplicationPause(bool pause)
    {
        // 切到后台暂停语音引擎，回来后恢复
        if (engine == null)
        {
            return;
        }
        if (pause)
        {
            engine.Pause();
        }
        else
        {
            engine.Resume();
        }
    }
}
