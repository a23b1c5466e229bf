/*
 * Drives four reel columns as one 4x4 board. SetBarPos lays out the columns and builds a flat
 * 16-entry unit array indexed column * 4 + row. Results arrive as one flat array, which SetResult
 * and SetFreeResult split across the base class's per-column target arrays. The base Awake must
 * therefore have run, and SetBarPos must come before StartRun.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace GameService007
{
	public class PlayBarManager : CBarManager { 

		private int[] m_iAryResult ;

		private static int MAX_UNIT;
		private static int BAR_COUNT;
		private static int BAR_UNIT;
		private static float DELAY_SET_BAR_TIME;
		private static float DELAY_SET_FREEBAR_TIME;

		private PlayBarUnit[] m_AryBarUnit = new PlayBarUnit[4];
		PlayUnit[] m_AryPlayUnit = new PlayUnit[16];
		Vector2 m_vMorePos = new Vector2( 176f,0f );


		public PlayUnit[] AryPlayUnit
		{
			get { return m_AryPlayUnit; }
		}
		public PlayBarUnit[] AryBarUnit
		{
			get { return m_AryBarUnit; }
		}

		public void SetBarPos()
		{ 
			Vector2 pos = new Vector2( -261f , 200f );
			for (int i = 0; i < m_listBarUnit.Count; i++) 
			{
				m_listBarUnit[i].transform.localPosition = pos;
				// Columns sit 176 apart starting at x = -261, so four columns land at -261, -85,
				// 91 and 267.
				pos += m_vMorePos;
			}
			Init();
		} 

		void Init()
		{
			AddUnit();
		}

		//  將lineunit的四個unit(lineunit0的第一個unit,lineunit0的第二個unit,lineunit0的第三個unit,lineunit0的第四個unit)加進m_AryPlayUnit陣列
		void AddUnit()
		{ 
			for (int i = 0; i < m_listBarUnit.Count; i++) 
			{
				for (int j = 0; j < 4; j++) 
				{
					m_AryPlayUnit [i * 4 + j] = m_listBarUnit [i].getSlotUnit (j);
					m_AryPlayUnit [i * 4 + j].Init ();
				}
			}

			AddUnitToBar();
		}

		void AddUnitToBar()
		{
			for (int i = 0; i < 4; i++) 
			{ 
				m_AryBarUnit[i] = m_listBarUnit[i];
				
				for (int j = 0; j < 4; j++) 
				{  
					m_AryBarUnit [i].setPlayUnit (j);
				}
			}
		}

		public void StartRun ()
		{  
			for (int i = 0; i < m_AryPlayUnit.Length; i++) 
			{
				m_AryPlayUnit[i].m_bGetData = false;
			}

			int j = 0;
			while( j < m_listLineTarget.Count ) 
			{
				// Left columns wait longest: with g_Rate 1 the delays for columns 0 to 3 are 0.26,
				// 0.195, 0.13 and 0.065.
				m_listBarUnit[j].StartRun(0.065f * GameRule.g_Rate * (4 - j) );
				j++;
			}
		}

		public void SetResult ( int[] _iAryResult )
		{
			m_iAryResult = _iAryResult;
			int m = 0;
			for (int i = 0; i < m_listLineTarget.Count; ++i) {
				for (int j = 0; j < m_listLineTarget [i].Length; ++j) {
					// Copies in column order, so with four-unit columns entries 0 to 3 go to
					// column 0. The column keeps this same array as its target, so the next fill
					// changes it in place.
					m_listLineTarget[i] [j] = _iAryResult[m];
					m++;
				}
				//  i=LINEUNIT0,LINEUNIT1,LINEUNIT2,LINEUNIT3 
				m_listBarUnit [i].setResult (m_listLineTarget [i]);
			}
		}

		public void SetFreeResult ( int[] _iAryResult )
		{
			m_iAryResult = _iAryResult;
			int m = 0;
			for (int i = 0; i < m_listLineTarget.Count; ++i) {
				for (int j = 0; j < m_listLineTarget [i].Length; ++j) {
					// All targets are filled first. Each column's coroutine then waits 0.065 *
					// g_Rate * (3 - i), so column 3 settles at once and column 0 last.
					m_listLineTarget[i] [j] = _iAryResult[m];
					m++;
				}

				// 啊這個LINEUNIT,我把這LINEUNI的LINEUNIT0 unit0 與在LINEUNIT0 unit1 依序...掉到最底，並且當成行動列移動圖片呀!!
				Coroutine cor = StartCoroutine(IE_SetFreeResult(i, 0.065f * GameRule.g_Rate, m_listLineTarget[i]));
			}
		}



		public int[] getResult()
		{
			if (m_iAryResult != null) {
				return m_iAryResult;
			}
			return null;
		}

		public void ResetPlayUnit()
		{   
			int iID = 0;
			PlayUnit playUnit = null;
			m_AryPlayUnit = new PlayUnit[16];
			for (int i = 0; i < m_listBarUnit.Count; i++) 
			{  
				for (int j = 0; j < m_listBarUnit [i].getAryPlayUnit.Length; j++) 
				{     
					iID = i * 4 + j;
					playUnit = m_listBarUnit [i].getAryPlayUnit [j];
					m_AryPlayUnit [iID] = playUnit; 
					// Writes each unit's current icon back into the stored result, so SetResult or
					// SetFreeResult must have stored an array first.
					m_iAryResult [iID] = playUnit.iIconIndex;
				}
			}
		}

		public void ResetAssign( int[] _iAryTarget)
		{ 
			int iID = 0;  
			for (int i = 0; i <m_listLineTarget.Count; i++) 
			{    
				for (int j = m_listLineTarget [i].Length - 1; j >= 0; j--) 
				{   
					// Fills each column in reverse: inputs a, b, c, d become target d, c, b, a.
					m_listLineTarget [i] [j] = _iAryTarget [iID];
					iID++;
				}
				m_listBarUnit[i].ResetAssign (m_listLineTarget[i]);
			} 
		}

		IEnumerator IE_SetResult(int _iIndex, float _fTimer, int[] _IAryResult)
		{
			yield return new WaitForSeconds ( _fTimer * (4 - _iIndex));
			m_listBarUnit[_iIndex].setResult (_IAryResult);
		}

		IEnumerator IE_SetFreeResult(int _iIndex, float _fTimer, int[] _IAryResult)
		{
			yield return new WaitForSeconds (_fTimer * (3 - _iIndex));
			m_listBarUnit[_iIndex].setFreeResult (_IAryResult);
		}

	}
}
