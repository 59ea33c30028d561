/*
 * Dropdown that dims the main panel while open. Opening adds a translucent mask and an up arrow;
 * closing removes the mask and picks a gray or blue down arrow from XPDropdownArrow.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class XPDropdown : Dropdown
{
    protected override GameObject CreateBlocker(Canvas rootCanvas)
    {
        CreatMask();
        captionImage.sprite = gameObject.GetComponent<XPDropdownArrow>().blue_arrow_up;
        return base.CreateBlocker(rootCanvas);
    }

    protected override void DestroyBlocker(GameObject blocker)
    {
        DestroyMask();
        base.DestroyBlocker(blocker);
        // Value 0, the first option, shows the gray arrow; any other choice shows the blue one.
        if (value == 0)
        {
            captionImage.sprite = gameObject.GetComponent<XPDropdownArrow>().gray_arrow_down;
        }
        else
        {
            captionImage.sprite = gameObject.GetComponent<XPDropdownArrow>().blue_arrow_down;
        }

    }

    private void CreatMask()
    {
        // At most one mask exists, found by name under the main panel.
        if (UIRootManager.Instance.transMainPanel.Find("maskImage"))
        {
            return;
        }
        //创建prefab
        GameObject maskImage = new GameObject("maskImage", typeof(Image));
        Transform imageParent = UIRootManager.Instance.transMainPanel;
        maskImage.transform.SetParent(imageParent);
        maskImage.transform.SetAsLastSibling();
        maskImage.transform.localScale = Vector3.one;//非常重要，不设的话默认是0
        maskImage.GetComponent<Image>().color = new Color(0, 0, 0, 0.4f);
        RectTransform rt = maskImage.GetComponent<RectTransform>();

        rt.pivot = Vector3.zero;
        // The anchors span the bottom edge, so offsetMax.y alone sets how high the full-width mask
        // reaches.
        rt.anchorMax = Vector2.right;
        rt.anchorMin = Vector2.zero;

        rt.SetPositionAndRotation(Vector3.zero, Quaternion.identity);


        Transform target = imageParent.Find(@"UpPanel/Encyclopedia/FilterGroup");
        float matchValue = transform.root.GetComponent<CanvasScaler>().matchWidthOrHeight; //0宽 1高
        float aimHeight = 0;
        // Scaled by 750 / Screen.width or 1334 / Screen.height: with height match, y 2000 on a
        // 2668-pixel screen gives 1000. Any other match value leaves aimHeight at 0.
        if (matchValue == 0) { aimHeight = target.position.y * 750 / Screen.width; }
        else if (matchValue == 1) { aimHeight = target.position.y * 1334 / Screen.height; }
        else { Debug.LogError("undefined canvas scaler match mode"); }
        // Subtracting the group's height stops the mask at its lower edge: 1000 - 100 = 900.
        float aimHeightOffset = aimHeight - target.GetComponent<RectTransform>().rect.height;
        rt.offsetMax = new Vector2(0, aimHeightOffset);
    }

    private void DestroyMask()
    {
        Transform transMaskImage = UIRootManager.Instance.transMainPanel.Find("maskImage");
        if (transMaskImage)
            Destroy(transMaskImage.gameObject);
    }
}
