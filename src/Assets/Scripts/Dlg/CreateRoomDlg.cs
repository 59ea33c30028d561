/*
 * Builds the create-room dialog and sends a create-room request from the player's choices. Awake
 * builds one player-count button for each count in the static MemberCount range, shows the costs
 * from the system config, and disables controls the current game does not support. OnEnable resets
 * the mode, team mode and player count each time the dialog opens. The toggle handlers update the
 * chosen values, and OnClick_Create checks the room name, leaves the current room and sends every
 * chosen value to the server. OnDisable clears both input fields.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 创建房间.
/// </summary>
public class CreateRoomDlg : MonoBehaviour
{
    [SerializeField]
    private GameObject goGameMode;
    [SerializeField]
    private GameObject goNum;
    [SerializeField]
    private GameObject goTime;
    [SerializeField]
    private GameObject imageDiamond;

    [SerializeField]
    private Text textMode;
    [SerializeField]
    private Text textNum;
    [SerializeField]
    private Text textTime;

    [Space]
    [SerializeField]
    private InputField inputName;
    [SerializeField]
    private InputField inputPWD;

    [Space]
    [SerializeField]
    private Text textCost;
    [SerializeField]
    private Text textDiamond;
    [SerializeField]
    private Button btnMode;
    [SerializeField]
    private Button btnRoomModeNormal;
    [SerializeField]
    private Button btnRoomMode2V2;

    private int maxMemberCount;

    /// <summary>
    /// Lowest and highest player counts allowed, as two elements; InitNumList sorts them so index 0
    /// is the minimum.
    /// </summary>
    internal static int[] MemberCount = new int[2];

    private int gameMode;
    private int teamMode;
    /// <summary>
    /// Seconds per round; starts at 45 and is changed only by OnClick_ToggleRoundTime.
    /// </summary>
    private int roundTime = 45;

    private void Awake()
    {
        this.InitNumList();
        this.InitCreateRoomCost();
        this.InitGameMode();
        // Games without 2V2 show only the normal room-mode button.
        if (!IsOpen2V2())
        {
            btnRoomModeNormal.gameObject.SetActive(true);
            btnRoomMode2V2.gameObject.SetActive(false);
        }
    }

    private void InitNumList()
    {
        System.Array.Sort<int>(MemberCount);
        Transform tranFormBtnHost = goNum.transform.Find("Button0");
        // Clones the hidden Button0 template once for every count from min to max inclusive, so
        // {2,5} gives four buttons labelled 2 to 5. Each clone's listener captures its own object
        // so the click handler can work out its count.
        for(int i = MemberCount[0]; i <= MemberCount[1]; i++)
        {
            GameObject subTran = GameObject.Instantiate(tranFormBtnHost.gameObject, tranFormBtnHost.position, tranFormBtnHost.rotation, tranFormBtnHost.parent);
            subTran.name = string.Format("button{0}", i);
            subTran.GetComponentInChildren<Text>(true).text = string.Format("{0}人", i);
            subTran.GetComponent<Button>().onClick.AddListener(() =>
            {
                this.OnClick_TogglePlayerNum(subTran);
            });
            subTran.SetActive(true);
        }
    }

    /// <summary>
    /// 初始化创建房间的花费.
    /// </summary>
    private void InitCreateRoomCost()
    {
        string textCost = string.Format("创建房间需消耗  <color=#0098d7ff>{0}</color>", NetManager.Instance().systemConfigData.createRoomNoPwdCost);
        string textDiamond = NetManager.Instance().systemConfigData.createRoomPwdCost.ToString();
        this.textCost.text = textCost;
        this.textDiamond.text = textDiamond;
        if(!(NetManager.Instance().systemConfigData.isOpenGame) && this.imageDiamond != null)
        {
        }
    }

    private void InitGameMode()
    {
        // The game-mode selector is locked for Manila.
        this.btnMode.interactable = (NetManager.Instance().userData.gameid == (int)GameType.Manila) ? false : true;
    }


    private void OnEnable()
    {
        this.gameMode = 0;
        this.teamMode = 0;
        // Player count goes back to the minimum each time the dialog is shown, even if a larger
        // count was picked before.
        this.maxMemberCount = MemberCount[0];
        this.textNum.text = string.Format("{0}人", this.maxMemberCount);
    }
    
    public void OnClick_Create()
    {
        AudioManager.Instance().PlayBtnClick();

        Transform tranInputRoomName = transform.Find("ImageBG/subRoot/InputFieldRoomName");
        InputField inputRoomName = tranInputRoomName.GetComponent<InputField>();
        string roomName = inputRoomName.text;
        // Room names must be non-empty and at most 7 characters; either failure shows a message
        // and sends nothing.
        if(string.IsNullOrEmpty(roomName))
        {
            CommonFunc.ShowMessage("房间名字不可为空");
            return;
        }
        if(roomName.Length > 7)
        {
            CommonFunc.ShowMessage("房间名字不得大于7个字");
            return;
        }

        Transform tranInputRoomPWD = transform.Find("ImageBG/subRoot/InputFieldRoomPwd");
        InputField inputRoomPWD = tranInputRoomPWD.GetComponent<InputField>();

        string roomPWD = inputRoomPWD.text;
        // 离开当前房间
        NetManager.Instance().RequestLeaveRoom();
        
        // 发送创建房间协议
        WebSendMessage.Instance().SendCreateRoomService(roomName, this.gameMode, this.teamMode, this.maxMemberCount, this.roundTime, roomPWD);
    }

    //获取开启的玩法
    private int GetOpenGameExtMode()
    {
        return 0;
    }

    public void OnClick_ToggleGameMode(int mode)
    {
        AudioManager.Instance().PlayBtnClick();
        goGameMode.SetActive(false);

        // A zero result means no extended mode is open, so the menu closes and the mode and its
        // label stay unchanged.
        int nExtend = GetOpenGameExtMode();
        if (nExtend == 0)
        {
            return;
        }

        string textName = string.Empty;
        switch(mode)
        {
            case 1:
            {
                textName = "基础版";
                this.gameMode = 0;
                break;
            }
                
            case 2:
            {
                //扩展版是哪种由开启的玩法决定

                textName = "扩展版";
                // Extended mode sends the value returned by GetOpenGameExtMode as gameMode, while
                // basic mode sends 0.
                this.gameMode = nExtend;
                break;
            }       
        }
        this.textMode.text = textName;
    }

    private bool IsOpen2V2()
    {
        GameType enGameType = (GameType)NetManager.Instance().userData.gameid;
        // 开启2V2的游戏有下面几个类型
        if (enGameType == GameType.Carcassonne || enGameType == GameType.Manila ||
            enGameType == GameType.Stones || enGameType == GameType.Bricks || enGameType == GameType.Dominion)
            return true;
        return false;
    }

    public void OnClick_ToggleTeamMode(int n)
    {
        if(IsOpen2V2())
        {
            // The selected team-mode button is made non-interactable so it acts as the current
            // choice. Team mode 0 fixes 2 players and 1 fixes 4, overriding the count list.
            btnRoomModeNormal.interactable = n == 0 ? false : true;
            btnRoomMode2V2.interactable = n == 1 ? false : true;
            this.teamMode = n;
            if (n == 0)
            {
                this.maxMemberCount = 2;
                this.textNum.text = "2人";
            }
            else
            {
                this.maxMemberCount = 4;
                this.textNum.text = "4人";
            }
        }
    }

    public void OnClick_ToggleRoundTime(int t)
    {
        AudioManager.Instance().PlayBtnClick();
        goTime.SetActive(false);
        this.roundTime = t;
        this.textTime.text = string.Format("{0}s",roundTime);
    }

    public void OnClick_TogglePlayerNum(GameObject button)
    {
        AudioManager.Instance().PlayBtnClick();
        goNum.SetActive(false);
        // Count is the minimum plus the clone's sibling index minus one. When Button0 is the only
        // earlier child, it sits at index 0 and the first clone at index 1, so with a minimum of 2
        // the first clone gives 2 + 1 - 1 = 2.
        this.maxMemberCount = MemberCount[0] + button.transform.GetSiblingIndex() -1;
        this.textNum.text = string.Format("{0}人", this.maxMemberCount);
    }

    public void OnClick_Close()
    {
        AudioManager.Instance().PlayBtnClick();
        this.gameObject.SetActive(false);
    }

    public void OnClick_GameMode()
    {
        goGameMode.SetActive(!goGameMode.activeSelf);
    }

    public void OnClick_Num()
    {
        goNum.SetActive(!goNum.activeSelf);
    }

    public void OnClick_Time()
    {
        goTime.SetActive(!goTime.activeSelf);
    }

    private void OnDisable()
    {
        inputName.text = string.Empty;
        inputPWD.text = string.Empty;
    }
}
