/// <summary>
/// 大厅底部导航的页面
/// </summary>
public enum HallPageEnum
{
    main,
    rank,
    Competition,
}
