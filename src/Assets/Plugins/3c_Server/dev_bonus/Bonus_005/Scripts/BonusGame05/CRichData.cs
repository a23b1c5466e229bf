/*
 * Holds one round's server data for the board game and its running state. unpackData parses the
 * packet into bet, final score, map index and a list of wheel steps. getNextWheelValue then walks
 * that list and advances the position, while updateScore applies each landed grid's odds to the
 * running score. testData rebuilds the map and reports a packet error when an exit grid is hit
 * before the last step.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BonusGame05
{
	public class CRichData
	{
		public int iMapIndex		{ get { return m_iMapIndex; } }
		public int iNowPosition 	{ get { return m_iNowPosition; } }
		public int iBet				{ get { return m_iBet; } }

		public int iNowScore { 
			get {
				return m_iNowScore;
			}

			set{
				m_iNowScore = value;
			}
		}

		private int m_iNowPosition;
		private int m_iNowWalkTimes;
		private int m_iNowScore;
		private int m_iBet;
		private int m_iFinalScore;
		private int m_iMapIndex;

		private List<int> m_iListSteps = new List<int>();
		private byte[] m_btAryPacketData;


		public void unpackData(byte[] _data)
		{
			Debug.Log("DATA = { " + Utility.CArrays.ToString(_data) + "}");
			m_btAryPacketData = _data;

			ByteArray data = new ByteArray(_data);
			// Skips the two leading bytes; then come 4 bytes of bet, 4 bytes of final score and 1
			// byte of map index, and every remaining byte is one step, e.g. the 13-byte test
			// packet gives steps 6 and 5.
			data.position = 2;
			m_iBet = ByteArray.readInt(data, 4);
			m_iFinalScore = ByteArray.readInt(data, 4);
			m_iMapIndex = ByteArray.readInt(data, 1);
			m_iListSteps.Clear();
			while (data.position < data.Count)
			{
				int singleStep = ByteArray.readInt(data, 1); 
				m_iListSteps.Add(singleStep);
			}
		}

		//檢查
		public void testData()
		{

			CRichMapData mapData = new CRichMapData(); 
			mapData.createMap(m_iMapIndex);

				int stepPosition = 0;
				bool isMapDataError = false;
			
				for (int index = 0; index < m_iListSteps.Count; index++)
				{
					stepPosition += m_iListSteps[index];
					// The flag was set on the previous step, so only an exit grid reached before
					// the final step is reported.
					if (isMapDataError)
					{
						MainService.sendScoreErrorToGoogle(
							"[Service] StepIndex:" + index + " TotalStepNum:"
							+ m_iListSteps.Count + " [Client] MapData:"
							+ Utility.CArrays.ToString(mapData.m_iAryMapData[m_iMapIndex])
							+ " [Game] Packet:" + Utility.CArrays.ToString(m_btAryPacketData)
							, "Bonus005封包解析異常"
						);
						break;
					}
					isMapDataError = mapData.getGridData()[stepPosition].bIsExit;
				}
		}

		public bool isContinue(bool _bIsMapDataExit)
		{
			bool rBool = false;
			if (_bIsMapDataExit)
			{
				rBool = false;
			} 
			else if (m_iNowScore < m_iFinalScore)
			{
				rBool = true;
			}
			return rBool;
		}

		/// <summary>
		/// With steps {6,5} this returns 6 (position 6), then 5 (position 11), then 0 on every
		/// later call, which the game treats as the end.
		/// </summary>
		public int getNextWheelValue()
		{
			int currentSteps = 0;
			if (m_iNowWalkTimes < m_iListSteps.Count)
			{
				currentSteps = m_iListSteps[m_iNowWalkTimes];
				m_iNowPosition += currentSteps;
				m_iNowWalkTimes += 1;
			}
			return currentSteps;
		}

		public void updateScore(bool _bIsMultiply, int _iOdds)
		{
			// On a multiply grid a score of 3 with odds 2 becomes 6; otherwise the odds are added
			// to the score.
			if (_bIsMultiply)
			{
				m_iNowScore *= _iOdds;
			}
			else
			{
				m_iNowScore += _iOdds;
			}
		}

		public int getTotalScore()
		{
			return m_iFinalScore;
		}

		public CRichData()
		{}
	}
}
