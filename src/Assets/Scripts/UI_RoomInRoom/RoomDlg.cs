/*
 * Drives the in-room screen: the seat layout, the ready and seat buttons, the voice buttons, the
 * call-members cooldown, gift animations and the competition score panel. Nearly all state comes
 * from NetManager's userData. RefreshRoom rebuilds every seat from roomMemberDataList, choosing
 * the single or 2V2 seat root by teamMode, and then syncs the seat and ready buttons. The ready,
 * seat and call handlers only send requests through WebSendMessage, while the mic and speaker
 * toggles update their sprites at once. OnEnable restores the call cooldown from a stored
 * real-time stamp and registers RefreshPlayIconVisible as the voice callback, which OnClick_Return
 * clears again.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RoomDlg : MonoBehaviour 
{
    /// <summary>
    /// Countdown sequence checked by StopCountdown and ShowCancelReady; both do nothing while it is
    /// null.
    /// </summary>
    Sequence seq;
    GlobalListener globalListener;
    /// <summary>
    /// One cooldown step, a 200th of the full cooldown. CalledRoomMember rebuilds it before each
    /// coroutine start.
    /// </summary>
    WaitForSeconds coolDownWaits;

    [SerializeField]
    private Sprite sprSpeakerOff;
    [SerializeField]
    private Sprite sprSpeakerOn;
    [SerializeField]
    private Sprite sprMicOff;
    [SerializeField]
    private Sprite sprMicOn;
    [SerializeField]
    private Sprite sprSeatUp;
    [SerializeField]
    private Sprite sprSeatDown;
    [SerializeField]
    private Sprite sprCallNormal;
    [SerializeField]
    private Sprite sprCalling;

    [SerializeField]
    private GameObject invitePrefab;
    [SerializeField]
    private Image callRoomMember;
    [SerializeField]
    private Image callCoolDown;
    [SerializeField]
    private Button buttonReady;

    private AudioSource audioSource;

    /// <summary>
    /// Target user ids of the gifts played since the last RefreshRoom. StopSendAnim walks them and
    /// then clears the list.
    /// </summary>
    List<int> listId = new List<int>();

    void Awake()
    {
        audioSource = gameObject.GetComponent<AudioSource>();
    }

    void OnEnable()
    {
        //播放大喇叭
        if (NetManager.Instance().netLoudspeaker.HallLouderReady &&
            NetManager.Instance().netLoudspeaker.RoomLouderReady)
        {
            NetManager.Instance().netLoudspeaker.PlayLouder();
        }

        //拿到已经过去的时间
        float coolDownTime = NetManager.Instance().userData.callRoomMemberCoolDownTime;
        if (NetManager.Instance().userData.callRoomMemberRealTime > 0)
        {
            CalledRoomMember(coolDownTime - (Time.realtimeSinceStartup - NetManager.Instance().userData.callRoomMemberRealTime));
        }

        //隐藏2v2的比分条
        Transform competitionInfo = transform.Find("CompetitionInfo");
        competitionInfo.gameObject.SetActive(false);

        if (NetManager.Instance().userData.competitionMode)
        {
            NetManager.Instance().netSendMsg.Send_CompetitionScore();
        }

        RefreshVoiceStatus();
        // Registers RefreshPlayIconVisible as the voice callback so the speaking icons follow each
        // member's speakStatus; OnClick_Return resets it.
        GVoiceController.Instance().InitCallback(RefreshPlayIconVisible);
        GVoiceController.Instance().SetWatchMode(false);
    }

    // 刷新本地麦气泡
    public void RefreshVoiceStatus()
    {
        Transform buttonMic = transform.Find("ImageBottomBg/ButtonMic");
        if (GVoiceController.Instance().GetMicStatus())
        {
            buttonMic.GetComponent<Image>().sprite = sprMicOn;
        }
        else
        {
            buttonMic.GetComponent<Image>().sprite = sprMicOff;
        }

        Transform buttonSpeaker = transform.Find("ImageBottomBg/ButtonSpeaker");
        if (GVoiceController.Instance().GetSpeakerStatus())
        {
            buttonSpeaker.GetComponent<Image>().sprite = sprSpeakerOn;
        }
        else
        {
            buttonSpeaker.GetComponent<Image>().sprite = sprSpeakerOff;
        }
    }

    /// <summary>
    /// Shows the first count seat children and hides the rest. The root must have at least count
    /// children, or GetChild throws.
    /// </summary>
    void ResetRoomMembers(Transform root, int count)
    {
        for (int i = 0; i < count; ++i)
        {
            Transform member = root.GetChild(i);
            member.gameObject.SetActive(true);
        }

        for (int i = root.childCount, j = count; j < i; ++j)
        {
            Transform member = root.GetChild(j);
            member.gameObject.SetActive(false);
        }
    }

    public void OnClick_ImageTrump()
    {
        if (!NetManager.Instance().systemConfigData.isOpenGame)
        {
        }

        Transform canvas = GameObject.Find("Canvas").transform;
        canvas.Find("NotificationDlg").gameObject.SetActive(true);
    }

    /// <summary>
    /// Leaves the room: sends the leave request, drops the voice callback, and switches the canvas
    /// back to the hall panels. It also calls ChangeButtonImage on the ready toggle when it is on,
    /// and stops all gift animations.
    /// </summary>
    public void OnClick_Return()
    {
        AudioManager.Instance().PlayBtnClick();

        NetManager.Instance().RequestLeaveRoom();
        GVoiceController.Instance().ResetCallback();

        // 显示大厅
        Transform canvas = GameObject.Find("Canvas").transform;
        Transform hallBottom = canvas.Find("HallBottom");
        hallBottom.gameObject.SetActive(true);
        Transform hall = canvas.Find("Hall");
        hall.gameObject.SetActive(true);
        Transform room = canvas.Find("Room");
        room.gameObject.SetActive(false);

        ToggleButtonController buttonReadyController =
            buttonReady.GetComponent<ToggleButtonController>();
        if (buttonReadyController.isOn)
        {
            buttonReadyController.ChangeButtonImage();
        }

        GiftAnimUtil.Instance().StopAllAnim();
    }

    public void OnClick_Watch()
    {
        AudioManager.Instance().PlayBtnClick();

        // Requests the watcher list for the current room and opens the Watch panel without waiting
        // for the reply.
        WebSendMessage.Instance().SendGetLookerListService(
            NetManager.Instance().userData.curRoomData.roomid);
        Transform watch = this.transform.Find("Watch");
        watch.gameObject.SetActive(true);
    }

    public void OnClick_Ready()
    {
        AudioManager.Instance().PlayBtnClick();

        // isOn is the current ready state; the request below asks for its opposite.
        bool ready = buttonReady.GetComponent<ToggleButtonController>().isOn;
        // No request is sent without a valid room: any roomid ≤ 0 returns here or just below.
        if (NetManager.Instance().userData.curRoomData.roomid == -1)
        {
            return;
        }

        RoomData data = NetManager.Instance().userData.curRoomData;
        if (data.roomid <= 0)
        {
            return;
        }

        // 判断自己是否是已上座
        bool bSeat = false;
        int userid = NetManager.Instance().userData.userid;
        List<RoomMemberData> memberDataList = NetManager.Instance().userData.roomMemberDataList;
        for (int i = 0; i < memberDataList.Count; ++i)
        {
            if (memberDataList[i].userid == userid)
            {
                bSeat = true;
                break;
            }
        }

        if (!bSeat)
        {
            CommonFunc.ShowMessage("未上座，无法准备");
            return;
        }

        WebSendMessage.Instance().SendReadyService(
            NetManager.Instance().userData.curRoomData.roomid, !ready);
    }

    public void OnClick_Seat()
    {
        AudioManager.Instance().PlayBtnClick();

        // A seated user asks to stand (false) and an unseated one asks to sit (true).
        WebSendMessage.Instance().SendSeatService(
            NetManager.Instance().userData.curRoomData.roomid, !CheckSeatStatus());
    }

    public void OnClick_Invite()
    {
        AudioManager.Instance().PlayBtnClick();

        // Each click instantiates a fresh invite panel under this dialog, keeping local layout
        // because worldPositionStays is false.
        GameObject invite = GameObject.Instantiate(invitePrefab);
        invite.name = "Invite";
        invite.transform.SetParent(transform, false);
    }

    public void OnClick_Share()
    {
        AudioManager.Instance().PlayBtnClick();

        // The GlobalListener is looked up on every click and cached in the field.
        globalListener = GameObject.Find("/GlobalListener").GetComponent<GlobalListener>();
        globalListener.ShareSDK_Invite(false);
    }

    public void OnClick_Mic()
    {
        AudioManager.Instance().PlayBtnClick();

        Transform micTransform = transform.Find("ImageBottomBg/ButtonMic");
        // The value returned by SwitchMic decides the sprite, so the icon shows the state the
        // switch reports.
        if (GVoiceController.Instance().SwitchMic())
        {
            Image btnImg = micTransform.GetComponent<Image>();
            btnImg.sprite = sprMicOn;
        }
        else
        {
            Image btnImg = micTransform.GetComponent<Image>();
            btnImg.sprite = sprMicOff;
        }
    }

    public void OnClick_Speaker()
    {
        AudioManager.Instance().PlayBtnClick();

        Transform speakerTransform = transform.Find("ImageBottomBg/ButtonSpeaker");
        // As with the mic, the returned speaker state picks the sprite.
        if (GVoiceController.Instance().SwitchSpeaker())
        {
            Image btnImg = speakerTransform.GetComponent<Image>();
            btnImg.sprite = sprSpeakerOn;
        }
        else
        {
            Image btnImg = speakerTransform.GetComponent<Image>();
            btnImg.sprite = sprSpeakerOff;
        }
    }

    // 座位根节点：2V2 房间的座位在 Player2VS2Root 下（同 RefreshRoom）
    public Transform PlayerInfoRoot()
    {
        return transform.Find(NetManager.Instance().userData.curRoomData.teamMode != 0 ? "Player2VS2Root/PlayerInfoRoot" : "PlayerInfoRoot");
    }

    /// <summary>
    /// Voice callback. For each seat child, it shows ImageSpeak when the seated member's
    /// speakStatus is true. It hides ImageSpeak on empty seats or when userid ≤ 0. SetActive is
    /// called only when the visible state differs.
    /// </summary>
    void RefreshPlayIconVisible()
    {
        Transform root = PlayerInfoRoot();
        int count = root.childCount;
        Transform child = null;
        GameObject pic = null;
        RoomMemberItem member = null;
        for (int i = 0; i < count; ++i)
        {
            child = root.GetChild(i);
            pic = child.Find("ImageSpeak").gameObject;
            member = child.GetComponent<RoomMemberItem>();
            if (null != member.roomMemberData && member.roomMemberData.userid > 0)
            {
                if (member.roomMemberData.speakStatus != pic.activeSelf)
                {
                    pic.SetActive(member.roomMemberData.speakStatus);
                }

            }
            else
            {
                if (pic.activeSelf)
                {
                    pic.SetActive(false);
                }
            }
        }
    }

    public void OnClick_CallRoomMember()
    {
        AudioManager.Instance().PlayBtnClick();

        UserData userData = NetManager.Instance().userData;
        // Sends the room's id, password and title together with the user's nickname and game name.
        // This method does not start the cooldown; CalledRoomMember does.
        WebSendMessage.Instance().SendInviteRecentService(userData.nickname,
            CommonFunc.GetGameChineseName(userData.gameid)
            , userData.curRoomData.roomid, userData.curRoomData.password, userData.curRoomData.title
            , 2);
    }

    /// <summary>
    /// 召集房间人员
    /// </summary>
    /// <param name="fTime">fTime 剩余冷却时间</param>
    public void CalledRoomMember(float fTime)
    {
        // The cooldown starts only for 0 < fTime ≤ cooldown. Any other value, including a negative
        // remainder from OnEnable, resets the button to its normal, clickable state.
        float coolDownTime = NetManager.Instance().userData.callRoomMemberCoolDownTime;
        if (fTime > 0 && fTime <= coolDownTime)
        {
            callRoomMember.sprite = sprCalling;
            callRoomMember.GetComponent<Button>().interactable = false;
            callCoolDown.gameObject.SetActive(true);

            // 200 steps cover the full cooldown; for example, 60 s gives 0.3 s per step.
            coolDownWaits = new WaitForSeconds(coolDownTime / 200);
            StartCoroutine(CallRoomMemberCoolDown(fTime));
        }
        else
        {
            callRoomMember.sprite = sprCallNormal;
            callRoomMember.GetComponent<Button>().interactable = true;
            callCoolDown.gameObject.SetActive(false);
        }
    }

    IEnumerator CallRoomMemberCoolDown(float fTime)
    {
        float coolDownTime = NetManager.Instance().userData.callRoomMemberCoolDownTime;
        // index is the number of steps left for fTime. With a 60 s cooldown and 30 s left, index =
        // 200/60*30 = 100. i then runs from 100 to 199, and fillAmount falls from 0.495 to 0 in
        // 100 steps of 0.3 s, which is 30 s.
        int index = (int)(200 / coolDownTime * fTime);
        for (int i = 200 - index; i < 200; ++i)
        {
            callCoolDown.fillAmount = 0.995f - i * 0.005f;
            yield return coolDownWaits;
        }
        // Once the loop ends, the button is clickable again and the fill overlay is hidden.
        callRoomMember.sprite = sprCallNormal;
        callRoomMember.GetComponent<Button>().interactable = true;
        callCoolDown.gameObject.SetActive(false);
    }

    public void OnClick_Chat()
    {
        Transform chatTransform = transform.Find("Chat");
        chatTransform.gameObject.SetActive(true);
    }

    void OnDisable()
    {
        // Hiding the room stops any running countdown.
        StopCountdown();
    }

    public void RefreshRoomTitle(string strTitleName)
    {
        Transform TransTitle = transform.Find("ImageTop/Title");
        Text title = TransTitle.GetComponent<Text>();
        title.text = strTitleName;
    }

    // 根据座位序号重新排列座位上的玩家
    private List<RoomMemberData> GetArrangeRoomMemberDataList(int maxSeat)
    {
        List<RoomMemberData> sourceList = NetManager.Instance().userData.roomMemberDataList;
        List<RoomMemberData> targetList = new List<RoomMemberData>();
        for (int i = 0; i < maxSeat; ++i)
        {
            for (int j = 0; j < sourceList.Count; ++j)
            {
                if (sourceList[j].seatNum == i)
                {
                    targetList.Add(sourceList[j]);
                }
            }
            if (targetList.Count == i)
            {
                targetList.Add(null);
            }
        }
        return targetList;
    }

    public void RefreshRoom()
    {
        RoomData curRoomData = NetManager.Instance().userData.curRoomData;
        // Without a valid room, nothing is redrawn.
        if (curRoomData.roomid <= 0)
        {
            return;
        }

        // Seat-ordered list of length maxNum, so its index matches the seat child index used
        // below.
        List<RoomMemberData> dataList = GetArrangeRoomMemberDataList(curRoomData.maxNum);

        // 在房间中是否显示两个人
        Transform root = transform.Find("PlayerInfoRoot");
        Transform rootMulti = transform.Find("Player2VS2Root");
        root.gameObject.SetActive(curRoomData.teamMode == 0);
        rootMulti.gameObject.SetActive(curRoomData.teamMode != 0);
        // In 2V2 mode the seats live under Player2VS2Root, the same path PlayerInfoRoot returns.
        if (curRoomData.teamMode != 0)
        {
            root = rootMulti.Find("PlayerInfoRoot");
        }

        //刷新座位
        ResetRoomMembers(root, curRoomData.maxNum);

        //刷新每个座位信息
        RoomMemberData data = null;
        for (int i = 0; i < dataList.Count; ++i)
        {
            data = dataList[i];
            Transform child = root.GetChild(i);
            // The item keeps the data (null for an empty seat) for avatar clicks, kicking, gift
            // targets and speak icons.
            child.GetComponent<RoomMemberItem>().roomMemberData = data;
            if (null == data)
            {
                ResetItem(child);
            }
            else
            {
                RefreshItem(child, data);
            }
        }

        Transform btnSeat = transform.Find("ImageBottomBg/ButtonSeat");
        // The seat button sprite follows whether the local user appears in roomMemberDataList.
        if (CheckSeatStatus())
        {
            btnSeat.GetComponent<Image>().sprite = sprSeatDown;
        }
        else
        {
            btnSeat.GetComponent<Image>().sprite = sprSeatUp;
        }
        // Clears gift send animations for the recorded gift targets before the ready button is
        // synced.
        StopSendAnim();

        RefreshReadyButton();
    }

    /// <summary>
    /// True when the local userid appears in roomMemberDataList; an empty list gives false.
    /// </summary>
    bool CheckSeatStatus()
    {
        bool result = false;
        List<RoomMemberData> members = NetManager.Instance().userData.roomMemberDataList;
        if (members.Count <= 0)
        {
            result = false;
        }
        foreach (var member in members)
        {
            if (member.userid.Equals(NetManager.Instance().userData.userid))
            {
                result = true;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Clears an empty seat. It blanks the name and power, and hides the badges, title and VIP. It
    /// sets the other-user number background and resets the avatar through
    /// AsyncImageDownload.ResetImage.
    /// </summary>
    void ResetItem(Transform child)
    {
        Text textName = child.Find("TextName").GetComponent<Text>();
        textName.text = string.Empty;

        textName = child.Find("TextPower").GetComponent<Text>();
        textName.text = string.Empty;

        child.Find("ImagePower").gameObject.SetActive(false);

        child.Find("ImageSpeak").gameObject.SetActive(false);
        child.Find("ImageReady").gameObject.SetActive(false);
        child.GetComponent<RoomMemberItem>().SetNumBg(false);

        // 取消称号显示
        child.Find("ImageTitle").gameObject.SetActive(false);
        child.Find("TextTitle").gameObject.SetActive(false);

        // VIP
        child.Find("ImageVIP").gameObject.SetActive(false);

        Transform buttonAvatar = child.Find("ButtonAvatar");
        Image btnImg = buttonAvatar.GetComponent<Image>();
        buttonAvatar.GetComponent<AsyncImageDownload>().ResetImage(btnImg);
    }

    /// <summary>
    /// Fills a seat from member data. The local user's name is drawn in color (0, 1, 213/255) and
    /// other names in white.
    /// </summary>
    void RefreshItem(Transform child, RoomMemberData data)
    {
        Text textName = child.Find("TextName").GetComponent<Text>();
        textName.text = data.nickName;
        if (null != data && data.userid == NetManager.Instance().userData.userid)
        {
            textName.color = new Color(0, 1.0f, 213f / 255);
        }
        else
        {
            textName.color = Color.white;
        }

        textName = child.Find("TextPower").GetComponent<Text>();
        // The power text and its color both come from userGameData.standings, the color via
        // CommonFunc.GetColorByPower.
        textName.text = string.Format("战力:{0}", data.userGameData.standings.ToString());
        textName.color = CommonFunc.GetColorByPower(data.userGameData.standings);
        child.Find("ImagePower").gameObject.SetActive(true);

        child.Find("ImageVIP").gameObject.SetActive(data.isvip);

        RoomMemberItem member = child.GetComponent<RoomMemberItem>();
        // In SetReadyImage, offline takes priority over ready.
        member.SetReadyImage(data.offLine, data.readyStatus);
        member.SetNumBg(data.userid == NetManager.Instance().userData.userid);

        // 暂时头像为1
        if (data.skinUrlList.Count > 0)
        {
            Transform buttonAvatar = child.Find("ButtonAvatar");
            Image btnImg = buttonAvatar.GetComponent<Image>();
            AsyncImageDownload downloadComp = buttonAvatar.GetComponent<AsyncImageDownload>();
            downloadComp.SetAsyncImage(data.skinUrlList[0], btnImg);
        }

        Transform transTitle = child.Find("TextTitle");
        Transform transImageTitle = child.Find("ImageTitle");
        // The title text and its background are shown only for a non-empty title.
        if (string.IsNullOrEmpty(data.title))
        {
            transTitle.gameObject.SetActive(false);
            transImageTitle.gameObject.SetActive(false);
        }
        else
        {
            transTitle.gameObject.SetActive(true);
            transImageTitle.gameObject.SetActive(true);
            transTitle.GetComponent<Text>().text = data.title;
        }
    }

    /// <summary>
    /// Syncs the ready toggle with the server-side ready state of the local member.
    /// </summary>
    void RefreshReadyButton()
    {
        RoomMemberData memberData = NetManager.Instance().userData.
            GetRoomMemberDataByUserID(NetManager.Instance().userData.userid);
        // When the local user is not in the member data, isOn is forced true and then
        // ChangeButtonImage is called.
        if (null == memberData)
        {
            ToggleButtonController controller = buttonReady.GetComponent<ToggleButtonController>();
            controller.isOn = true;
            controller.ChangeButtonImage();
        }
        else
        {
            ToggleButtonController controller = buttonReady.GetComponent<ToggleButtonController>();
            // The XOR means ChangeButtonImage runs only when readyStatus and isOn disagree, so a
            // toggle that already matches is left alone.
            if (memberData.readyStatus ^ controller.isOn)
            {
                controller.ChangeButtonImage();
            }
        }
    }

    /// <summary>
    /// Kill(false) ends the countdown tween without running it to its final state, then hides the
    /// Countdown object. With no sequence, nothing happens.
    /// </summary>
    public void StopCountdown()
    {
        if (null != seq)
        {
            // Stoping sequence
            seq.Kill(false);

            // Clear countdown visible
            Transform transCountdown = transform.Find("Countdown");
            transCountdown.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A cancelled ready is announced only while the countdown sequence is active. Cancels outside
    /// a countdown, and any ready events, stay silent.
    /// </summary>
    internal void ShowCancelReady(bool bReady, string sNickName)
    {
        if (!bReady) // Cancel ready
        {
            if (null != seq && seq.IsActive())
            {
                CommonFunc.ShowMessage(sNickName + "取消了准备");
            }
        }
    }

    public void ShowGift()
    {
        // GameObject.Find skips inactive objects, so the method returns quietly when the room is
        // not active.
        GameObject room = GameObject.Find("Canvas/Room");
        if (room == null)
        {
            return;
        }
        Transform t = room.transform.Find("ImageGift");
        t.gameObject.SetActive(true);
        GiftDlg dlg = t.GetComponent<GiftDlg>();
        dlg.Refresh();
    }

    public void PlayGiftAnim(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null)
        {
            return;
        }
        // Each gift's target id is recorded so that StopSendAnim in the next RefreshRoom can act
        // on it.
        listId.Add(receiveGiftData.targetuserid);
        // Gifts sent by the local user use the gift panel's send animation; all other gifts
        // animate between seats.
        if (receiveGiftData.userid == NetManager.Instance().userData.userid)
        {
            PlaySendGiftAnim(receiveGiftData);
        }
        else
        {
            PlayReceiveGiftAnim(receiveGiftData);
        }
    }

    /// <summary>
    /// 播放送礼动画
    /// </summary>
    /// <param name="receiveGiftData">Receive gift data.</param>
    public void PlaySendGiftAnim(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null)
        {
            return;
        }
        // Skips quietly when the gift panel or its GiftDlg is missing.
        GameObject giftPanel = GameObject.Find("Canvas/Room/ImageGift");
        if (giftPanel != null)
        {
            GiftDlg dlg = giftPanel.GetComponent<GiftDlg>();
            if (dlg != null)
            {
                dlg.StartHallSendGiftAnim(receiveGiftData);
            }
        }
    }

    /// <summary>
    /// 播放收到礼物动画
    /// </summary>
    /// <param name="receiveGiftData">Receive gift data.</param>
    public void PlayReceiveGiftAnim(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null)
        {
            return;
        }
        Transform source = null;
        Transform target = null;
        // Scans the current seat root for the sender's and the target's seats by userid.
        Transform account = PlayerInfoRoot();
        if (account != null)
        {
            for (int j = 0; j < account.childCount; j++)
            {
                Transform content = account.GetChild(j);
                RoomMemberItem memberItem = content.GetComponent<RoomMemberItem>();
                if (memberItem != null)
                {
                    if (memberItem.IsMySelf(receiveGiftData.userid))
                    {
                        source = content;
                    }
                    if (memberItem.IsMySelf(receiveGiftData.targetuserid))
                    {
                        target = content;
                    }
                }
            }
        }
        // With both seated, the gift flies from sender to target. With no seat for the sender, it
        // plays in place at the target. If the target has no seat, no animation plays.
        if (source != null && target != null)
        {
            GiftAnimUtil.Instance().PlayReceiveGiftAnim(source.position, target.position, receiveGiftData.giftid);
        }
        if (source == null && target != null)
        {
            GiftAnimUtil.Instance().PlayReceiveGiftAnim(target.position, target.position, receiveGiftData.giftid);
        }
    }

    /// <summary>
    /// For each recorded target id, GiftDlg.StopSendAnim is called once for every room member whose
    /// userid differs from it; then listId is emptied. With no recorded ids, nothing is stopped.
    /// </summary>
    void StopSendAnim()
    {
        foreach (int i in listId)
        {
            List<RoomMemberData> memberDataList = NetManager.Instance().userData.roomMemberDataList;
            for (int j = 0; j < memberDataList.Count; j++)
            {
                if (i != memberDataList[j].userid)
                {
                    GameObject giftPanel = GameObject.Find("Canvas/Room/ImageGift");
                    if (giftPanel != null)
                    {
                        GiftDlg dlg = giftPanel.GetComponent<GiftDlg>();
                        if (dlg != null)
                        {
                            dlg.StopSendAnim();
                        }
                    }
                }
            }
        }
        listId.Clear();
    }

    public void PlayJoinRoomAudio()
    {
        // Plays the AudioSource fetched in Awake, if the object has one.
        if (audioSource != null)
        {
            audioSource.Play();
        }
    }

    // 侧边栏比分刷新
    public void RefreshCompetitionScores()
    {
        Transform competitionInfo = transform.Find("CompetitionInfo");
        // Panel visibility follows competitionMode. The text is rebuilt only when the Text child
        // exists and there is at least one score entry.
        competitionInfo.gameObject.SetActive(NetManager.Instance().userData.competitionMode);

        CompetitionScores competitionScores = NetManager.Instance().userData.competitionScores;
        Transform infoTextTrans = transform.Find("CompetitionInfo/Text");
        if (null != infoTextTrans && competitionScores.raceScoreList.Count > 0)
        {
            // The match length comes from the first entry, and the win target is half of it
            // rounded up; for example, 5 races gives "5局3胜制".
            int race = competitionScores.raceScoreList[0].maxracecount;
            string infoString = string.Format("赛制：<color=#00fcffFF>{0}局{1}胜制</color>\n", race, Mathf.Ceil(race * 0.5f));
            // Names are joined with a colored VS, and the win counts with " : " in the same order.
            // For example, A and B with 2 and 1 wins end in "当前比分 2 : 1".
            for (int i = 0; i < competitionScores.raceScoreList.Count; ++i)
            {
                if (i == 0)
                {
                    infoString = string.Format("{0}{1} ", infoString, competitionScores.raceScoreList[i].nickName);
                }
                else
                {
                    infoString = string.Format("{0} <color=#00fcff>VS</color> {1}", infoString, competitionScores.raceScoreList[i].nickName);
                }
            }
            for (int i = 0; i < competitionScores.raceScoreList.Count; ++i)
            {
                if (i == 0)
                {
                    infoString = string.Format("{0}\n当前比分 <color=#00fcffFF>{1}", infoString, competitionScores.raceScoreList[i].wincount);
                }
                else
                {
                    infoString = string.Format("{0} : {1}", infoString, competitionScores.raceScoreList[i].wincount);
                }
            }
            // Closes the color tag opened before the first win count.
            infoString = string.Format("{0}</color>", infoString);
            infoTextTrans.GetComponent<Text>().text = infoString;
        }
    }
}
