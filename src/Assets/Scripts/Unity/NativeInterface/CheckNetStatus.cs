/*
 * Polls network reachability by pinging a fixed address. Check stores the callback and restarts
 * LoopCheckPing, which starts a fresh two-second ping attempt every 2.5 seconds until one
 * succeeds, sets PingOK and invokes the callback.
 */
using UnityEngine;
using System.Collections;

public class CheckNetStatus : MonoBehaviour
{
	public delegate void NetConnectedCallback( );
	NetConnectedCallback _netConnectedCallback;

	//ping状态
	private enum PingState  
	{
		PingIng,	//检测中,          
		CanNotConnectServer,  //连接不上， 
		PingOK,  //已经连通，  
		PingNone,
	}
	
	private PingState m_PingResServerState = PingState.PingNone;            //资源服务器状态 

	public void Check(NetConnectedCallback func)
	{
		m_PingResServerState = PingState.PingNone;   
		_netConnectedCallback = func;
		// Stopping by name first keeps repeated Check calls from stacking polling loops.
		StopCoroutine("LoopCheckPing");
		StartCoroutine("LoopCheckPing");       
	}

	//定时检查ping是否连通
	IEnumerator LoopCheckPing()
	{
		while(m_PingResServerState != PingState.PingOK)
		{
			StartCoroutine(CheckPingConnect());
			yield return new WaitForSeconds(2.5f);
		}
	}

	IEnumerator CheckPingConnect()
	{
		m_PingResServerState = PingState.PingIng;   
		string ResServerIP = "220.181.57.216";	//www.baidu.com
		Ping ping = new Ping(ResServerIP);
		yield return new WaitForSeconds(2f);

		if(ping != null)
		{
			// A reply counts only if it finished within the two-second wait with a positive
			// round-trip time.
			if (ping.isDone && ping.time > 0)
			{
				m_PingResServerState = PingState.PingOK; 
				if(_netConnectedCallback != null)
				{
					_netConnectedCallback();
				}
			}
			else
			{
				m_PingResServerState = PingState.CanNotConnectServer;   
			}
		}
	}
}
