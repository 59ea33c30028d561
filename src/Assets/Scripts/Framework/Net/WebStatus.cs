/// <summary>
/// 服务器返回的 status
/// </summary>
public enum WebStatus
{
    /// <summary>
    /// Numbers must match the server's status values; never renumber them.
    /// </summary>
    Failed = 0,
    Success = 1,
    UserUnRegist = 2,
    ServerError = 3,
}
