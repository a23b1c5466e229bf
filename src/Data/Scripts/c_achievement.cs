/*
 * Parses achievement definitions from tab-separated text into a dictionary keyed by achievement
 * number. Each line with at least 11 fields becomes a CAchievementData, and numeric columns use
 * TryParse, so a malformed number reads as 0. Condition and prize texts are not stored: each read
 * builds them from CMessageLibrary by message number and comma-separated argument string.
 * getAchievement returns null for unknown numbers.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ReadFile
{
	public class CAchievement
	{
		public class CAchievementData
		{
			private int m_iNo;					// 任務編號
			private int m_iSerialNumber;		// 序號
			private int m_iTotalLevel;			// 總等級
			private int m_iTargetValue;			// 進度目標值
			private uint m_iMoney;				// 獲得金額
			private uint m_iDiamond;			// 獲得賭幣
			private int m_iMapChip;				// 獲得地圖碎片
			private int m_iMsgNo;				// 條件說明編號
			private string m_sMsgArg;			// 條件說明參數
			private int m_iMsgPrizeNo;			// 獎勵說明編號
			private string m_sMsgPrizeArg;		// 獎勵說明參數
            //---------------------------------------------
			public CAchievementData(string[] aryItem)
			{
				// Columns by position: 0 number, 1 serial, 2 total level, 3 target, 4 money, 5
				// diamond, 6 map chip, 7 condition message, 8 its arguments, 9 prize message, 10
				// its arguments; fields after 10 are ignored.
				bool bIsOK = int.TryParse(aryItem[0], out m_iNo);
				int.TryParse(aryItem[1], out m_iSerialNumber);
				int.TryParse(aryItem[2], out m_iTotalLevel);
				int.TryParse(aryItem[3], out m_iTargetValue);
				uint.TryParse(aryItem[4], out m_iMoney);
				bool bResult = uint.TryParse(aryItem[5], out m_iDiamond);
				bool bChip = int.TryParse(aryItem[6], out m_iMapChip);
				bool bHas = int.TryParse(aryItem[7], out m_iMsgNo);
				m_sMsgArg = aryItem[8];
				bool bParae = int.TryParse(aryItem[9], out m_iMsgPrizeNo);
				m_sMsgPrizeArg = aryItem[10];
			}
            //---------------------------------------------
			public int	_iNo			{ get {	return m_iNo;				 } }
			public int	_iSerialNumber	{ get {	return m_iSerialNumber;		 } }
			public int	_iTargetValue	{ get { return m_iTargetValue;		 } }
			public int	_iTotalLevel	{ get {	return m_iTotalLevel;		 } }
			public uint	_iMoney			{ get {	return m_iMoney;			 } }
			public uint	_iDiamond		{ get { return m_iDiamond;			 } }
			public int	_iMapChip		{ get { return m_iMapChip;			 } }
			/// <summary>
			/// Gives an empty string while the message library singleton does not exist, and the
			/// unformatted text if formatting fails.
			/// </summary>
			public string	_sMsg		{ get { return CMessageLibrary.GetSystemMsg(m_iMsgNo, m_sMsgArg); } }
			public string	_sPrizeMsg	{ get { return CMessageLibrary.GetSystemMsg(m_iMsgPrizeNo, m_sMsgPrizeArg); } }
		}
		public Dictionary<int, CAchievementData> m_dictionaryAchievement;
        //----------------------------------------------------
		public CAchievement (string sReadString)
		{
			try
			{
				// Created before parsing, so if an exception is swallowed below, the dictionary is
				// still non-null and holds the lines read so far.
				m_dictionaryAchievement = new Dictionary<int, ReadFile.CAchievement.CAchievementData>();
				//以Enter為分行依據
				string [] aryReadLine = sReadString.Split ('\n');
				//讀取每一行
				for(int iLine = 0; iLine < aryReadLine.Length; ++iLine)
				{
					//以 Tab\t 為分欄依據
					string[] aryReadRow = aryReadLine[iLine].Split('\t');

                    // Shorter lines, such as the empty line after a final '\n', are skipped.
                    if (aryReadRow.Length < 11)
                        continue;
					CAchievementData achievementData = new CAchievementData(aryReadRow);
					
					// A duplicate number keeps the first definition.
					if(!m_dictionaryAchievement.ContainsKey(achievementData._iNo))m_dictionaryAchievement.Add(achievementData._iNo, achievementData);	
				}
			}
			catch
			{
			}
		}

		public CAchievementData getAchievement(int index)
		{
			if(m_dictionaryAchievement.ContainsKey(index))
				return m_dictionaryAchievement[index];
			else
				return null;
		}
	}
}
