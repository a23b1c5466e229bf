/*
 * Holds a game's free-spin bet, mode, ready-to-end flag and free-spin winnings. The free-spin
 * count is passed straight through to the CLobbyFreeSpinMgr singleton, so all instances share it.
 */
using UnityEngine;
using UnityEngine.UI;
using Lobby.FreeSpin;
public class CFreeSpinInfo
{
	public ushort m_ushortBet;
	private bool m_bFreeSpinMode;
	public bool m_bReadyEndFreeSpin;
	private uint m_iWinScoreByFreeSpin;
	public bool _bFreeSpinMode
	{
		get
		{
			return m_bFreeSpinMode;
		}
		set
		{
			m_bFreeSpinMode = value;
		}
	}
	public uint _iWinScoreByFreeSpin
	{
		get 
		{
			return m_iWinScoreByFreeSpin;
		}
		set
		{
			m_iWinScoreByFreeSpin = value;
		}
	}
	public byte _byteFreeSpin
	{
		get 
		{
			return CLobbyFreeSpinMgr._instaince._byteFreeSpin;
		}
		set
		{
			CLobbyFreeSpinMgr._instaince._byteFreeSpin = value;
		}
	}

}
