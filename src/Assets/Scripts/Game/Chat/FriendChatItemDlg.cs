/*
 * Renders one chat message row. It shows the sender's name, the message text and the avatar, then
 * sizes the text and its bubble image from their measured widths. ResetItemSize restores the
 * baseline sizes held on the linked FriendChatDlg before every fill, so a reused row never keeps
 * the layout of an earlier message. Short messages get a single-line bubble fitted to the wider of
 * the name and the text. Long ones wrap and make the row taller instead.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FriendChatItemDlg : MonoBehaviour
{

    [SerializeField] private Text TextContent;
    [SerializeField] private Text TextName;
    [SerializeField] private CircleImage avatar;

    [SerializeField] private Image ImageContent;
    [SerializeField] private Image ImageMsg;

    [SerializeField] private FriendChatDlg friendChatDlg;

    public void Init()
    {
    }

    public void SetItemData(FriendData.ChatMsgBean itemData, int itemIndex)
    {
        // This must run before any measuring, because the wrap branch below keeps the reset width
        // and only changes heights.
        ResetItemSize();
        TextName.text = itemData.fromnickname;
        TextContent.gameObject.SetActive(true);
        if (itemData.messagetype == (int)FriendData.MsgTypeEnum.Str)
        {
            TextContent.text = itemData.message;
        }
        else
        {
            // Any type other than Str shows a fixed placeholder text, and the sizing below
            // measures that placeholder.
            TextContent.text = "[暂不支持的消息]";
        }
        GetComponent<AsyncImageDownload>().SetAsyncCircleImage(itemData.fromiconurl, avatar);
        float nameLength = CommonFunc.CalculateLengthOfText(itemData.fromnickname, TextName);
        float contentLength = CommonFunc.CalculateLengthOfText(TextContent.text, TextContent);
        // The bubble is always 66 units wider than the text it holds. For example, a name width of
        // 120 and a content width of 80 give a text width of 120 and a bubble width of 186.
        if (nameLength > contentLength)
        {
            TextContent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, nameLength);
            ImageContent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, nameLength + 66);
        }
        else if (contentLength < 390f)
        {
            TextContent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, contentLength);
            ImageContent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, contentLength + 66);

        }
        else
        {
            // At a content width of 390 or more, the text keeps its reset width and wraps. The
            // fitter recomputes the text height first, so the row heights below read the new
            // value. A text height of 100 gives a row of 175 and a bubble of 130. A height of 20
            // gives 95 and 50, which are raised to the minimums 117 and 62.
            TextContent.alignment = TextAnchor.MiddleLeft;
            TextContent.GetComponent<ContentSizeFitter>().SetLayoutVertical();
            RectTransform itemTrans = GetComponent<RectTransform>();
            RectTransform imageTrans = ImageContent.GetComponent<RectTransform>();
            RectTransform textTrans = TextContent.GetComponent<RectTransform>();
            float itemheight = textTrans.rect.size.y + 75;
            float imageheight = textTrans.rect.size.y + 30;
            // Passing the value as its own upper bound makes the clamp enforce only the minimum.
            itemTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Clamp(itemheight, 117f, itemheight));
            imageTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Clamp(imageheight, 62f, imageheight));

        }
    }

    public void ResetItemSize()
    {
        // friendChatDlg must be assigned, because its sizes are the baseline for the row, the text
        // and the bubble.
        transform.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, friendChatDlg.ChatItemSize.y);

        TextContent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, friendChatDlg.ChatTextContentSize.y);
        TextContent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, friendChatDlg.ChatTextContentSize.x);

        ImageContent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, friendChatDlg.ChatImageContentSize.y);
        ImageContent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, friendChatDlg.ChatImageContentSize.x);
    }
}
