/// <summary>
/// 主界面（MainPanel/UpPanel）的页面，名字即子节点名
/// </summary>
public enum MainPage
{
    Encyclopedia,
    Info,
    PK,
    Gang,
    Personal,
}
