/*
 * Shows a static grid of play units over a spinning bar. CreatePlayUnit clones one PlayUnit over
 * each bar slot. StartRun hides the clones while the inherited bar spins, and Onstop shows them
 * again. SetResult spreads a flat icon array over the line targets and the clones' icons, while
 * ResetAssign writes its array into each line in reverse order.
 */
using System;
using System.Collections.Generic;
using UTimer_Test;
using Public;
using UnityEngine;
using UnityEngine.UI;
namespace GameService009
{
	public class CBarMachine : CBarManager
	{
		#region field
		[SerializeField]
		private GameObject m_pPlayUnit;
		/// <summary>
		/// Filled by CreatePlayUnit with 19 entries, indexed like the flattened slot list.
		/// </summary>
		public PlayUnit[]    m_AryPlayUnit;
		private SoundMgr m_SoundMgr;
		private List<CSlotUnit> m_SlotUnit = new List<CSlotUnit>();
		public GameObject[] m_objArrow = new GameObject[19];
		[SerializeField]
		private Vector3 m_BarPos = new Vector3(0, 0, 0);
		#endregion
		#region Ini
		public void SetSoundMgr(SoundMgr _SoundMgr)
		{
			this.m_SoundMgr = _SoundMgr;
		}
		public void SetBarPos()
		{
			this.transform.localScale = new Vector3(1, 1, 1);
			this.transform.localPosition = m_BarPos;
		}

		public void CreatePlayUnit()
		{
			for(int i = 0; i < m_listBarUnit.Count; i++)
			{
				m_listBarUnit[i].SetTouchGround(BarTouchGround);
				for(int j = 0; j < GameRule.Instance.BAR_UNIT[i]; j++)
				{
					m_SlotUnit.Add(m_listBarUnit[i].getSlotUnit(j));
				}
			}

			m_AryPlayUnit = new PlayUnit[19];
			for (var i=m_SlotUnit.Count-1;i>=0;i--)
			{
				GameObject go = GameObject.Instantiate(m_pPlayUnit) as GameObject;
				Transform tGo = m_SlotUnit[i].transform;
				go.transform.SetParent(tGo.parent);
				go.transform.localScale = tGo.localScale;
				go.transform.position = tGo.position;
				m_AryPlayUnit [i] = go.GetComponent<PlayUnit> ();
				m_AryPlayUnit[i].Init ();
				m_AryPlayUnit [i].SetEffect ();
				m_AryPlayUnit [i].m_objArrow = m_objArrow [i];
			}
			setPlayUnitActive (false);
		}

		void BarTouchGround()
		{
			m_SoundMgr.PlaySound (4, false, 1);
		}
		#endregion
		#region
		/// <summary>
		/// The two sets are shown exclusively: true shows the clones and disables the bar units,
		/// and false does the reverse.
		/// </summary>
		void setPlayUnitActive(bool b)
		{
			for(int i = 0; i < m_listBarUnit.Count; i++)
			{
				m_listBarUnit[i].SetUnitEnable(!b);
			}
			for (var i=0;i<m_AryPlayUnit.Length;i++)
			{
				m_AryPlayUnit [i].gameObject.SetActive (b);
			}
		}
		#endregion
		#region 拉霸用
		//拉霸開始
		public void StartRun()
		{
			setPlayUnitActive (false);
			BarStartRun ();
		}

		//拉霸設定結果
		public void SetResult(int[] _iAryResult)
		{
			int Index = 0;
			for(var i = 0; i < m_listLineTarget.Count; i++)
			{
				for (var j=0;j< m_listLineTarget[i].Length;j++)
				{
					m_listLineTarget[i][j] = _iAryResult[Index];
					m_AryPlayUnit [Index].setIcon (_iAryResult [Index]);
					// Index keeps running across lines, so two lines of 3 take results 0–2 and
					// then 3–5.
					Index ++;
				}
				m_listBarUnit[i].setTarget( m_listLineTarget[i]);
			}
		}
		public void ResetAssign(int[] _iAryTarget)
		{
			int index = 0;
			for(var i = 0; i < m_listLineTarget.Count; i++)
			{        
				// Each line is filled from its end, so a line of length 3 takes the next three
				// values at positions 2, 1 and 0.
				for (int j = m_listLineTarget [i].Length - 1; j >= 0;j --) 
				{
					m_listLineTarget [i] [j] = _iAryTarget [index];
					index += 1;
				}
				m_listBarUnit [i].ResetAssign (m_listLineTarget [i]);
			}
		}

		//拉霸停止
		public void Onstop()
		{
			setPlayUnitActive (true);
		}
		#endregion

	}
}
