/*
 * Sets up each scene's canvas and adds a few app-wide hooks. On Awake it keeps the screen awake
 * and runs a layout fix when CommonFunc.IsiPhoneX is true. It then picks the screen orientation
 * and CanvasScaler matching from the active scene name, and clears the stored game id in the Login
 * scene. Start copies the push, music and audio toggles from PlayerPrefs into NetManager's shared
 * userData, where AudioManager reads the audio flag. Quitting calls NetManager.ResetAllClient;
 * disabling the canvas unloads unused assets, forces a GC and kills tweens. The unlock region
 * links an unlock dialog to purchase requests and applies the purchase result to userData.
 */
using System;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CanvasController : MonoBehaviour
{
    void Awake()
    {
        // NeverSleep stops the device dimming or locking; Screen.sleepTimeout is global, so it
        // stays in effect after the scene changes.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        if (CommonFunc.IsiPhoneX)
        {
            FitiPhoneX();
        }
        // Runs after the device-specific layout fix, so both apply; every canvas carrying this
        // component sets the orientation again when it wakes.
        FitScreenOrientation();

        if (SceneManager.GetActiveScene().name == "Login")
        {
            // Entering the Login scene sets the shared game id to 0, so userData no longer refers
            // to a game.
            NetManager.Instance().userData.gameid = 0;
        }
    }

    private void FitiPhoneX()
    {
        switch (SceneManager.GetActiveScene().name)
        {
            case "Login":
                LoginFitScreen.FitiPhoneX(transform);
                break;
            case "Hall":
                HallFitScreen.FitiPhoneX(transform);
                break;
            case "Shop":
                // Only the Shop top bar is resized: sizeDelta (0, 148) keeps the width its anchors
                // give and sets the height to 148 units.
                Transform shopTopStr = transform.Find("Shop/Top");
                shopTopStr.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 148);
                break;
            default:
                break;
        }
    }

    private void FitScreenOrientation()
    {
        switch (SceneManager.GetActiveScene().name)
        {
            case "Login":
            case "Hall":
            case "Shop":
            case "Manila":
                // matchWidthOrHeight 0 scales the UI by screen width and 1 by height; portrait
                // scenes match width on full-screen devices and height elsewhere.
                SysInfo.SetScreenOrientation(ScreenOrientation.Portrait);
                if (CommonFunc.IsFullScreenDevice)
                {
                    transform.GetComponent<CanvasScaler>().matchWidthOrHeight = 0;
                }
                else
                {
                    transform.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
                }
                break;
            case "Carcassonne":
                // The auto-rotating scene leaves the CanvasScaler match value as the prefab sets
                // it.
                SysInfo.SetScreenOrientation(ScreenOrientation.AutoRotation);
                break;
            case "MrJack":
                SysInfo.SetScreenOrientation(ScreenOrientation.LandscapeLeft);
                // Landscape reverses the portrait rule: height on full-screen devices, width
                // elsewhere.
                if (CommonFunc.IsFullScreenDevice)
                {
                    transform.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
                }
                else
                {
                    transform.GetComponent<CanvasScaler>().matchWidthOrHeight = 0;
                }
                break;
            default:
                // Any scene not listed gets the same portrait handling as Login, Hall, Shop and
                // Manila.
                SysInfo.SetScreenOrientation(ScreenOrientation.Portrait);
                if (CommonFunc.IsFullScreenDevice)
                {
                    transform.GetComponent<CanvasScaler>().matchWidthOrHeight = 0;
                }
                else
                {
                    transform.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
                }
                break;
        }
    }

    void Start()
    {
        // Each setting is on when its key is missing, and otherwise only for a stored value above
        // zero; a stored 0 or -1 turns it off.
        bool isPushSettings;
        if (PlayerPrefs.HasKey("push"))
        {
            isPushSettings = (PlayerPrefs.GetInt("push") > 0);
        }
        else
        {
            isPushSettings = true;
        }

        bool isMusicSettings;
        if (PlayerPrefs.HasKey("music"))
        {
            isMusicSettings = (PlayerPrefs.GetInt("music") > 0);
        }
        else
        {
            isMusicSettings = true;
        }

        bool isAudioSettings;
        if (PlayerPrefs.HasKey("audio"))
        {
            isAudioSettings = (PlayerPrefs.GetInt("audio") > 0);
        }
        else
        {
            isAudioSettings = true;
        }

        // These copies happen in Start, after the Awake calls of objects loaded with the scene, so
        // code reading the flags during Awake sees the earlier values.
        NetManager.Instance().userData.pushSetting = isPushSettings;
        NetManager.Instance().userData.musicSwitcher = isMusicSettings;
        NetManager.Instance().userData.audioSwitcher = isAudioSettings;
    }

    internal void GameCancel()
    {
        CommonFunc.CloseLoadingDlg();
        // The failure dialog is optional: a scene without a StartGameFailDlg child only gets the
        // loading dialog closed.
        if (transform.Find("StartGameFailDlg") != null)
        {
            transform.Find("StartGameFailDlg").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// DestroyImmediate removes the object at once instead of at the end of the frame.
    /// </summary>
    public static void DestroyObjImmediate(GameObject obj)
    {
        DestroyImmediate(obj);
    }

    void OnApplicationQuit()
    {
        NetManager.Instance().ResetAllClient();
    }

    private void OnDisable()
    {
        // Runs whenever this canvas is disabled, including when its scene unloads; DOTween.KillAll
        // stops every tween in the app, not only this canvas's.
        Resources.UnloadUnusedAssets();
        GC.Collect();
        DOTween.KillAll();
    }



    #region 解锁游戏
    public void CreatUnlockGameDlg(GameUnlockCostData unlockData)
    {
        // The two callbacks differ only in the payment type sent with the game id: 1 for the
        // option logged as gold and 2 for the one logged as diamond.
        UIRootManager.Instance.CreatUnlockGameDlg(unlockData, () =>
        {
            Debug.Log("金币解锁");
            WebSendMessage.Instance().SendBuyGameService(unlockData.gameid, 1);
        }, () =>
        {
            Debug.Log("钻石解锁");
            WebSendMessage.Instance().SendBuyGameService(unlockData.gameid, 2);
        });
    }

    public void BuyGameSuccess(JsonData jsData)
    {
        // Cached encyclopedia and fight data are cleared before the new balance is applied, so
        // later readers find empty lists.
        NetManager.Instance().userData.encyclopediaJsonData = null;
        NetManager.Instance().userData.encyclopediaList.Clear();
        NetManager.Instance().userData.fightList.Clear();
        // jsData is turned back into JSON text so LitJson can map it onto BuyGameResultData; the
        // result's stone field becomes the diamond balance.
        BuyGameResultData buyInfo = JsonMapper.ToObject<BuyGameResultData>(jsData.ToJson());
        CommonFunc.ShowMessage(buyInfo.gamename + "已解锁，快去体验吧");
        NetManager.Instance().userData.gold = buyInfo.gold;
        NetManager.Instance().userData.diamond = buyInfo.stone;
        // Ends by asking the server whether the user is in a room.
        WebSendMessage.Instance().SendCheckUserInRoomService();
    }
    #endregion
}
