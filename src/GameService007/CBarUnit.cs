/*
 * Runs one reel column. init creates one more slot unit than m_iUnitConut, stacks the units
 * downward by m_iHeight and gives them random icons. StartRun drops the serialized play units
 * after a delay, and setResult or setFreeResult gives them targets. Each unit reports through
 * OnBarStop, which tells the manager after m_iUnitConut reports. A 0 or 3 passed to RemoveAssign
 * switches setFreeResult and ContinueRemoveAssign into a mode that leaves units 0 and 3 in place.
 */
using UnityEngine;
using System.Collections.Generic;
using UTimer_Test;
using UnityEngine.Events;

namespace GameService007
{
	public class CBarUnit : MonoBehaviour {

		public 			GameObject				m_prefabsSlotUnit;		// 單位預置

		public	int		m_iUnitConut;
		public	int		m_iWidth;
		public	int		m_iHeight;

		private		int				m_iDoneCount;		   // 已經有停止的老虎機格數

		protected	List<PlayUnit>	m_listSlotUnit = new List<PlayUnit>();
		[SerializeField] 
		protected 	PlayUnit[] 		m_AryPlayUnit = new PlayUnit[4];
		protected	bool			m_bFreeGame = false;

		protected	int[]			m_aryIndex;
		protected	int[]			m_aryiTarget;
		protected	CBarManager		m_mother;

		private		DelayTimer		m_timerFake;


		public PlayUnit[] getAryPlayUnit {
			get { return m_AryPlayUnit; }
		}

		public virtual void init (CBarManager mother, Sprite[] arySName)
		{
			m_mother = mother;

			m_timerFake = gameObject.AddComponent (typeof(DelayTimer)) as DelayTimer;

			m_aryIndex = new int[m_iUnitConut + 1];
			PlayUnit playunit;
			for (int i = 0; i < m_iUnitConut + 1; i++) {
				GameObject PlayUnit = (GameObject)Instantiate (m_prefabsSlotUnit);

				playunit = PlayUnit.GetComponent<PlayUnit> ();

				playunit.init (m_iWidth, m_iHeight, arySName, null);


				playunit._Trans.SetParent (gameObject.transform);

				playunit._Trans.localPosition = new Vector3 (0f, m_iHeight * -i, 0f);
				playunit._Trans.localScale = new Vector3 (1f, 1f, 1f);

				playunit.name = i.ToString ();
				m_listSlotUnit.Add (playunit);

				m_aryIndex [i] = i;
			} 

			//  設置亂數停東西
			setRandom ();
		}

		public void StartRun (float _fDelay)
		{
			m_aryiTarget = null;

			m_timerFake.DelayTimeToDo ( _fDelay, setFallDown );
		}

		public void setResult (int[] _iAryResult)
		{
			m_iDoneCount = 0;
			// A normal result ends free mode; only a later RemoveAssign with 0 or 3 turns it back
			// on.
			m_bFreeGame = false;

			// A null argument keeps the previous target array.
			if (_iAryResult != null) {
				m_aryiTarget = _iAryResult;
			}

			for (int i = 0; i < m_AryPlayUnit.Length; i++) 
			{ 
				m_AryPlayUnit[i].SetTarget(m_aryiTarget[i]);
				m_AryPlayUnit[i].m_bGetData = true;
			} 
		}

		public void setFreeResult(int[] _iAryResult)
		{
			m_iDoneCount = 0;

			if (_iAryResult != null) {
				m_aryiTarget = _iAryResult;
			}
			
			// Runs m_iUnitConut times, because the list holds m_iUnitConut + 1 units. In free mode
			// units 0 and 3 count as stopped at once, so OnBarStop still reaches m_iUnitConut.
			for (int i = 0; i < (m_listSlotUnit.Count - 1); i ++) {
				if (m_bFreeGame) {
					if (i == 0 || i == 3) {
						OnBarStop();
					} else {
						m_AryPlayUnit [i].setIcon (m_aryiTarget [i], false);
						m_AryPlayUnit [i].setPos (i, OnBarStop);
					}
				} else {
					m_AryPlayUnit [i].setIcon (m_aryiTarget [i], false);
					m_AryPlayUnit [i].setPos (i, OnBarStop);
				}
			}
		}

		//  設定隨機的圖片
		public void setRandom ()
		{
			for (int i = 0; i < m_listSlotUnit.Count; i++) {

				m_listSlotUnit[i].setIcon(getRandomPic(), false);
			}
		}

		public PlayUnit getSlotUnit (int index)
		{
			return  m_listSlotUnit[index];
		}

		public virtual void ResetAssign( int[] aryITarget )
		{ 
			m_aryiTarget = aryITarget;
			for (int i = 0; i < m_iUnitConut; i++)
			{
				// Applies targets to the first m_iUnitConut list units only; the extra unit
				// created in init keeps its icon.
				m_listSlotUnit[i].setIcon ( m_aryiTarget[i],false);
			}
		}

		public void RemoveAssign( int iNum )
		{
			for (int i = 0; i < m_AryPlayUnit.Length; i++) 
			{
				m_AryPlayUnit [i].setPosUp ();
			} 


			if (iNum == 0 || iNum == 3) {
				m_bFreeGame = true;	// 夾在中間
			}
		}
		public void ContinueRemoveAssign( int iNum )
		{
			if (m_bFreeGame) {
					for (int i = 1; i < (m_AryPlayUnit.Length - 1); i++) {
						m_AryPlayUnit [i].setPosUp ();
					} 
			} else {
				for (int i = 0; i < m_AryPlayUnit.Length; i++) {
					m_AryPlayUnit [i].setPosUp ();
				}
			}
		}


		//  全部停止旋轉往下掉
		private void setFallDown()
		{
			for (int i = 0; i < (m_listSlotUnit.Count - 1); i ++)
			{
				// Staggers the drop so higher indices start first: units 0 to 3 get delays of 0.3,
				// 0.2, 0.1 and 0.
				m_AryPlayUnit [i].StartFallDown (i, OnBarStop, 0.1f*(3-i));
			}
		}

		private void OnBarStop ()
		{
			// Only setResult and setFreeResult reset this count, so the manager hears from this
			// column once per result.
			m_iDoneCount ++;

			// 這條的轉軸都已經停止，則離開結果
			if (m_iDoneCount == m_iUnitConut) {
				m_mother.onBarStop ();
			}
		}

		protected virtual int getRandomPic ()
		{
			// The integer overload of Random.Range excludes its upper bound, so the result runs
			// from 0 to the sprite count minus one.
			return Random.Range (0, m_mother.m_arySprite.Length);
		} 
	}
}
