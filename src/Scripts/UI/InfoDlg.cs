using LitJson;
using UnityEngine;

/// <summary>
/// 资讯页（MainPanel/UpPanel/Info）
/// </summary>
public class InfoDlg : MonoBehaviour
{
    public void ShowList(JsonData data)
    {
    }

    public void HandleFailedRequest()
    {
    }
}
