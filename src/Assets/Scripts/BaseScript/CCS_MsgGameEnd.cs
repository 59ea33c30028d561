/*
 * Holds an end-of-game result: a winner string, a player count and a list of per-player score
 * entries. SortList reorders that list in place from highest score to lowest.
 */
using System;
using System.Collections.Generic;

public class CCS_MsgGameEnd
{
	public int action;//服务器需要发送包，不设计
	public string winner;

	public int count ;//玩家总数
	public List<ScoreData> data;

    public class ScoreData
    {
		public int userid;
		public string url;//头像url
		public int score;

		public ScoreData(int userid, string strUrl, int score)
		{
			this.userid = userid;
			this.url = strUrl;
			this.score = score;
		}

		public ScoreData()
		{
			userid = 0;
			url = null;
			score = 0;
		}
	}

	public CCS_MsgGameEnd()
	{
		data = new List<ScoreData>();
	}

    //降序
    private static int Compare(ScoreData a, ScoreData b)
    {
        // Negating CompareTo reverses the default order, so a score of 90 sorts ahead of 40; equal
        // scores compare as 0.
        return - a.score.CompareTo(b.score);
    }

    public void SortList()
	{
        data.Sort(Compare);
    }
}
