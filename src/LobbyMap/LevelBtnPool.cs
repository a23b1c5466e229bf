/*
 * Hands out button slot indices from 0 to size-1 and records which level each slot currently
 * shows. Free slots are kept in m_CanUse and always taken from the front. Released slots are
 * appended to the back, so a freed slot is reused only after the slots that were already free.
 * m_LevelBtnMapping ties a level to its slot. Add, ReleaseByGameIndex and ReleaseByBtnIndex keep
 * the free list, the used list and the mapping in step, and Init resets all three.
 */
using System.Collections.Generic; 
using UnityEngine;

namespace LobbyMap
{
    public class LevelBtnPool
    {
        public delegate void DelegateLevelBtnEvent(int index);

        List<int> m_CanUse = new List<int>();
		List<int> m_Using = new List<int>();

		/// <summary>
		/// Overwritten by the constructor argument, so 15 never takes effect for pooled instances.
		/// </summary>
		int m_iNumMaxLevels = 15;
		Dictionary<int , int> m_LevelBtnMapping = new Dictionary<int, int>();

		public LevelBtnPool(int size)
		{
			m_iNumMaxLevels = size;
			Init();
		}

		public void Init() {
			m_Using.Clear();
			m_CanUse.Clear();
			// Fills the free list in ascending order, so the first Require after Init returns 0,
			// then 1, and so on.
			for (int i = 0; i < m_iNumMaxLevels; i++) {
				m_CanUse.Add(i);
			}

			m_LevelBtnMapping.Clear();
		}

		public int GetLevelButtonIndex(int iLevel)
		{
			// -1 means the level has no slot; callers such as Release treat -1 as "nothing to do".
			int btnIndex = -1;

			if (m_LevelBtnMapping.ContainsKey(iLevel) == true)
			{
				btnIndex = m_LevelBtnMapping[iLevel];
			}

			return  btnIndex;
		}

		public int Require(){
			int iBtnIndex = -1;
			// An empty free list yields -1 and leaves both lists untouched.
			if (m_CanUse.Count > 0) {
				iBtnIndex = m_CanUse [0];
				m_CanUse.RemoveAt (0);
				m_Using.Add (iBtnIndex);
			}
			return iBtnIndex;
		}

		/// <summary>
		/// Returns -1 both when the level already has a slot and when no slot is free. With size 2,
		/// Add(5) gives 0 and Add(7) gives 1, while a later Add(5) or Add(9) both give -1.
		/// </summary>
		public int Add(int iLevel)
		{
			int iReturn = -1;

			if (m_LevelBtnMapping.ContainsKey(iLevel) == false)
			{
				iReturn = Require();
				if (iReturn >= 0)
				{
					m_LevelBtnMapping.Add(iLevel ,iReturn);
				}
			}

			return iReturn;
		}

		public void ReleaseByGameIndex(int igameIndex)
		{
			if (igameIndex == -1)
				return;

			if (m_LevelBtnMapping.ContainsKey(igameIndex))
			{
				// The slot is freed before the mapping entry is removed, because the slot number
				// is read from that entry.
				Release(m_LevelBtnMapping[igameIndex]);
				m_LevelBtnMapping.Remove(igameIndex);
			}
		}

		public void Release(int iBtnIndex) {
			if (iBtnIndex == -1)
				return;

			// A slot that is not in use is ignored, so releasing the same index twice cannot put a
			// duplicate into the free list.
			if (m_Using.Contains (iBtnIndex)) {
				bool bDone  = m_Using.Remove(iBtnIndex);
				m_CanUse.Add (iBtnIndex);
			}
		}

		public void ReleaseByBtnIndex(int btnIndex)
		{
			// Frees the slot first, then removes the level that points at it.
			Release(btnIndex);

			foreach(KeyValuePair<int, int>  item in m_LevelBtnMapping)
			{
				if (item.Value == btnIndex)
				{
					bool done = m_LevelBtnMapping.Remove(item.Key);
					// Leaving the loop right after Remove is required, because continuing a
					// foreach over a dictionary that was just changed makes the enumerator throw.
					break;
				}
			}
		}

		public int GetCurrentRemainBufferSize()
		{
			return m_CanUse.Count;
		}

		public bool ContainLevelIndex(int iLevelIndex)
		{
			return m_LevelBtnMapping.ContainsKey(iLevelIndex);
		}

		public void PrintLog()
		{
			
		}

		public void DoSomethingforAllApperedBtn(DelegateLevelBtnEvent delegateLevelBtnEvent)
		{
			int btnIndex = 0;
			// Calls the delegate once for each mapped slot, in dictionary order; a null delegate
			// makes the loop do nothing.
			foreach (KeyValuePair<int, int> item in m_LevelBtnMapping)
			{
				btnIndex = item.Value;
				if (delegateLevelBtnEvent != null)
				{
					delegateLevelBtnEvent(btnIndex);
				}
			}
		}
    }
}
