/*
 * Base controller for a game scene. It queues operation messages and plays them one at a time,
 * shows a sliding toast, and fits the camera and canvas scaler to the screen. HoldAMessage feeds
 * the queue. CompleteAMessage hands each message to the subclass's ReceiveAMessage, then waits
 * until InvokeCompleteMessage sets currentMessageComplete before taking the next one.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// AI and Hotseat share Single's value, so no comparison can tell the three apart.
/// </summary>
public enum GameMode { Online, History, Watch, Guide, Single, AI = Single, Hotseat = Single };

public class AlvaraGameControl : AlvaraBaseControl {

    /// <summary>
    /// 在线、历史
    /// </summary>
    public GameMode mode;

    /// <summary>
    /// 响指棋手标记层
    /// </summary>
    public GameObject layer_activeShow;
    /// <summary>
    /// 点击层
    /// </summary>
    public GameObject layer_touch;

    public bool isReady;

    public GameObject guideView;
    public string[] guideDatas;
    public int guideIndex;
    public int guideStep;

    #region Toast & Message
    GameObject toast;
    Sequence toastSequence;
    /// <summary>
    /// 已收到、等待播报的消息（OperationParser解析结果、经过预处理）
    /// </summary>
    List<string> messagesHolder = new List<string>();
    /// <summary>
    /// 已收到的上一条消息（ReceiveAMessage解析、执行过的）是否播报完成（Game.响指过来应上、OperationParser.历史回放）
    /// </summary>
    bool currentMessageComplete = true;

    public void HoldAMessage(string message)
    {
        messagesHolder.Add(message);
        // A new coroutine starts only when nothing is playing and this is the only queued message;
        // otherwise the running coroutine picks it up. A backlog of three or more asks for a
        // resync.
        if (currentMessageComplete && messagesHolder.Count == 1) { StartCoroutine(CompleteAMessage()); }
        else if (messagesHolder.Count > 2) { AsyDataForPause(); }
    }

    public IEnumerator CompleteAMessage()
    {
        if (messagesHolder.Count > 0)
        {
            // Cleared before ReceiveAMessage so the wait below blocks until the subclass calls
            // InvokeCompleteMessage; without that call the queue stalls.
            currentMessageComplete = false;
            string message = messagesHolder[0];
            messagesHolder.RemoveAt(0);
            ReceiveAMessage(message);
        }
        yield return new WaitUntil(() => currentMessageComplete == true);
        if (messagesHolder.Count > 0)
        {
            StartCoroutine(CompleteAMessage());
        }
        else if (mode == GameMode.History)
        {
            // Once the queue is drained in History mode, GetHistoryDuration goes to
            // CommonFunc.RunReplayMsg.
            CommonFunc.RunReplayMsg(GetHistoryDuration());
        }
    }

    public virtual void ReceiveAMessage(string message)
    {
    }

    public void InvokeCompleteMessage(float afterTime)
    {
        // Invoke finds the method by its name string, so renaming CompleteMessage breaks the
        // queue.
        Invoke("CompleteMessage", afterTime);
    }

    void CompleteMessage()
    {
        currentMessageComplete = true;
    }

    public void ResetMessagesHolder()
    {
        currentMessageComplete = true;
        messagesHolder = new List<string>();
    }

    public virtual void AsyDataForPause()
    {
        // Only Online mode asks the server to recover the game.
        if (mode == GameMode.Online) { NetManager.Instance().RecoverGame(); }
    }

    public virtual float GetHistoryDuration()
    {
        return 1f;
    }

    #endregion

    #region Toast
    public void ShowToast(string msg)
    {
        ShowToast(msg, 1f);
    }

    public void ShowToast(string msg, float showTime)
    {
        if (!toast) {
            // Created once and reused; SetAsLastSibling below keeps it drawn above the other
            // Canvas children.
            toast = Instantiate(Resources.Load("Prefabs/Stones/toast")) as GameObject;
            toast.transform.SetParent(GameObject.Find("Canvas").transform, false);
        }
        toast.transform.SetAsLastSibling();

        GameObject toastText = toast.transform.Find("Text").gameObject;
        Text toastTextContent = toastText.GetComponent<Text>();

        float width = 500;
        float height = 80;
        // Glyphs must be in the font texture before GetCharacterInfo returns their advance widths.
        toastTextContent.font.RequestCharactersInTexture(msg, toastTextContent.fontSize, FontStyle.Normal);
        float sumWidth = 0;
        CharacterInfo character;
        for (int i = 0; i < msg.Length; i++)
        {
            toastTextContent.font.GetCharacterInfo(msg[i], out character, toastTextContent.fontSize);
            sumWidth += character.advance;
        }
        // A message 200 wide gives a 320 × 80 toast. One 800 wide keeps width 500 and grows to 40
        // × ceil(800 / 380) + 40 = 160 high.
        if (sumWidth < 380)
        {
            width = sumWidth + 120;
        }
        else
        {
            height = 40 * Mathf.Ceil(sumWidth / 380) + 40;
        }
        toast.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        toast.transform.localPosition = new Vector3(0, Screen.height / 2 + height / 2, 0);
        // Finishing the previous sequence stops two tweens from moving the same toast.
        if (toastSequence != null) { toastSequence.Complete(); }
        toast.SetActive(true);
        toastTextContent.text = msg;
        toastSequence = DOTween.Sequence();
        toastSequence
            .Append(toast.transform.DOLocalMove(new Vector3(0, 200, 0), 0.3f).SetEase(Ease.InOutBack))
            .AppendInterval(showTime)
            .Append(toast.transform.DOLocalMove(new Vector3(0, Screen.height / 2 + height / 2, 0), 0.2f)).onComplete = () => {
                toast.SetActive(false);
            };
    }
    #endregion

    public void FitMainCameraSizeToScreen()
    {
    }

    /// <summary>
    /// 主相机视野范围适应屏幕（目标宽高比必须小于屏幕宽高比）
    /// </summary>
    public void FitMainCameraFieldViewToScreen(int aimWidth, int aimHeight, float aimField)
    {
        float screenScale_w_h = (float)Screen.width / Screen.height;
        float aimScale_w_h = (float)aimWidth / aimHeight;
        // The two scales are reciprocals, so the larger is at least 1 and the field of view only
        // widens. Example: a 9:16 target on a 9:19.5 screen gives 0.5625 / 0.4615 ≈ 1.22.
        float orthographicSizeScale1 = aimScale_w_h / screenScale_w_h;
        screenScale_w_h = (float)Screen.height / Screen.width;
        aimScale_w_h = (float)aimHeight / aimWidth;
        float orthographicSizeScale2 = aimScale_w_h / screenScale_w_h;

        MainCamera.fieldOfView = aimField * (orthographicSizeScale1 > orthographicSizeScale2 ? orthographicSizeScale1 : orthographicSizeScale2);
    }

    public void FitSpecialPhonesOfTransform(Transform aimTransform)
    {
    }

    public void FitSpecialPhoneForTransform(Transform aimTransform)
    {
    }

    #region Phone Special Process Methods
    /// <summary>
    /// 修复画布比率跟i6不一样的手机
    /// </summary>
    public void FitCanvasScaler(CanvasScaler scaler, bool isLandscape)
    {
        int totalWidth = 0, totalHeight = 0;
        // Puts the long side in totalWidth so the ratio below is short over long in either
        // orientation.
        if (Screen.width > Screen.height)
        {
            totalWidth = Screen.width;
            totalHeight = Screen.height;
        }
        else
        {
            totalWidth = Screen.height;
            totalHeight = Screen.width;
        }

        // 1080 × 1920 gives 0.5625 and switches the match (width in landscape, height in
        // portrait). 1125 × 2436 gives 0.46 and keeps the existing setting.
        if ((float)totalHeight / totalWidth > 0.5622189f)
        {
            scaler.matchWidthOrHeight = isLandscape ? 0 : 1;
        }
    }
    #endregion
}
