using LitJson;

/// <summary>
/// 绑定手机（PopWindow/BindMobileDlg）
/// </summary>
public class BindMobileDlg : VerificationCodeDlg
{
    public void RespondRequest(JsonData data)
    {
    }
}
