/// <summary>
/// One player action: placing tile tileID at hex cell (indexX, indexY).
/// </summary>
public class CCS_RecordData
{
    public int userid;//操作者 ID
	public int tileID;//当前绘制英雄的ID
	public int indexX ;//要放置的六边形坐标X
	public int indexY ;//要放置的六边形坐标Y
	public int direct ;//默认为0，点击选中后其值为1，再次点击还是为1。
	public int seq ;//用户的操作序列号 1,2,3 ...用户回放时会用到
}
