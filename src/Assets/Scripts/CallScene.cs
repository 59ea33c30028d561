/// <summary>
/// 打开商城的场景
/// </summary>
public enum CallScene
{
    Hall,
    Game,
    Login,
}
