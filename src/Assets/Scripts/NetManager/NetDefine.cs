public class NetDefine
{
	// PC网页选1 mobile setting设置选4
	public static int GetClientType()
	{
		// Always returns 2 on every platform.
		return 2;
	}
}
