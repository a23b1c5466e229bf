/*
 * Copies the final board from the current ServerData into a 5-column by 3-row grid and records
 * where symbol 10 appears. It then recomputes the win on the client as connected runs starting
 * from the first column, with symbol 11 matching any symbol. All of this runs in the constructor,
 * in that order, so GameRoot.Instance must already hold this round's ServerData and control
 * manager. The summed win is checked against the server's win and replaced by it on a mismatch.
 * Per-line positions and wins are left in listReturnAllLine.
 */
namespace GameService003{
	using System.Collections.Generic;
	using UnityEngine;
	
	using System;
	using Public;

	/*
	 * 遊戲資源
	 * 運作自己的一張虛擬盤面
	 * 自己計算彩金
	 * 虛擬盤面對照Server提供的實體盤面
	 */	
	public class RoundData {
		
		private string test = "";
		private string test02 = "";

		/// <summary>
		/// Product of the per-column match counts for the line being scored, i.e. the number of
		/// ways the run can be formed.
		/// </summary>
		private int m_iTotalLine = 0;
		/// <summary>
		/// Sum of raw line wins, held at ten times the final value until countScore divides it at
		/// the end.
		/// </summary>
		private int m_iTotalEarn = 0;

		//回傳線圖
		public List<m_sLineInfo> listReturnAllLine = new List<m_sLineInfo>();
		//回傳王冠位置
		public List<int> m_listBonusPos = new List<int>();

		//虛擬盤面 -> Serverdata 是 第一排~第五排依序
		//虛擬盤面 -> 直接轉呈 第一列~第三列
		int[][] result = new int[][] { new int[3], new int[3], new int[3], new int[3], new int[3]};
		//暫時存放計算的數值
		private List<int> scoreTemp = new List<int>();
		//暫時存放計算的數值位置 -> sqeuence = line +col * 5
		private List<int> scorePos = new List<int>();
		//除列已計算過的
		private List<int> hasConnection = new List<int>();

		/// <summary>
		/// The sentinel 99 means checkLatter has so far seen only symbol-11 cells for the current
		/// target; any real match overwrites it with the target.
		/// </summary>
		float last = 0;

		private bool m_bHasDone = false;

		public RoundData () {
			m_bHasDone = false;
			AddRoundDisk ();
			checkBonus ();
			countScore ();
			m_bHasDone = true;
		}

		//client端
		public string m_Client{
			get{
				test = "Clent : ";
				for (var i = 0; i < 3; i++) {
					for (var j = 0; j < 5; j++) {
						// Reads row by row, so the order matches the server's flat index i =
						// column + row * 5.
						test +=  result[j][i] + ",";
					}
				}
				return test;
			}
		}

		//Server端
		public string m_Server{
			get{
				test02 = "Server : ";
				for (var i = 0; i < 15; i++) {
					test02 +=  GameRoot.Instance.m_ServerData.m_arrFinalDisk[i] + ",";
				}
				return test02;
			}
		}

		//玩家結算後的金額
		public int _RoundEndMoney{
			get{
				return (GameRoot.Instance.m_ServerData._iTotalMoney - GameRoot.Instance.m_GameControl._iBetMoney + GameRoot.Instance.m_ServerData._iWinMoney);
			}	
		}

		public bool _bHasDone{
			get{
				return m_bHasDone;
			}
		}

		//關掉所有狂野符號
		public void closeWild(){
			for (var i = 0; i < 5; i++) {
				if (GameRoot.Instance.m_ServerData.m_bIsWild [i] == true) {
					DisplayObj.Instance.closeWild (i);
				}
			}
		}

		// 檢查前端盤面 與伺服器盤面是否一致
		public bool checkDisk(){
			for (var i = 0; i < 15; i++) {
				// Flat index i maps to column i % 5 and row i / 5; for example, i = 7 is column 2,
				// row 1.
				if (result [i % 5] [i / 5] != GameRoot.Instance.m_ServerData.m_arrFinalDisk [i]) 
					return false;
			}
			return true;
		}

		//Local 端的一張虛擬盤面
		private void AddRoundDisk(){
			for (var i = 0; i < 15; i++) {
				result [i % 5] [i / 5] = GameRoot.Instance.m_ServerData.m_arrFinalDisk [i];
			}
		}

		//找出是否有王冠存在 與 王冠位置
		private void checkBonus(){
			int bonusTotal = 0;
			for (var i = 0; i < 5; i++) {
				for (var j = 0; j < 3; j++) {
					if (result[i][j] == 10) {
						bonusTotal ++;
						// Positions use the same flat index, column + row * 5.
						m_listBonusPos.Add (i + (j) * 5);
					}
				}
			}
		}

		//當第一欄是王冠時:跳過
		//當中間是王冠時:連接不中斷
		//當有狂野時:把狂野替換成接的圖形，如果全部是狂野時改成10倍大。
		
		//連線直進入判斷 , 第一列開始 search 第[i][0]
		private void countScore(){
			
			m_iTotalEarn = 0;

			// Each of the three first-column cells starts a search. hasConnection stops a symbol
			// that shows up in several first-column rows from being paid twice, since checkLatter
			// already counts every matching cell in each column.
			for (var i = 0; i < 3; i++) {

				//第一排是王冠時跳過
				if (result [0][i] == 10)
					continue;
				
				//第一排是狂野時要檢查所有列
				if (result [0][i] == 11) {
					// A symbol 11 in the first column can start a run of any symbol, so ids 0 to
					// 11 are tried, skipping 10.
					for (var j = 0; j < 12; j++) {

						//王冠跳過
						if (j == 10)
							continue;
						
						//如果遇到已經計算過的連線，跳過
						if (hasConnection.Contains(j)) 
							continue;
						
						//進入檢查連線
						checkLatter (j);
					}
				} else {
					
					//如果遇到已經計算過的連線，跳過
					if (hasConnection.Contains(result [0][i])) 
						continue;
					
					//進入檢查連線
					checkLatter (result [0][i]);
				}
			}
			// Raw wins are kept ten times larger and divided once here; integer division drops any
			// remainder.
			m_iTotalEarn /= 10;

			//分數錯誤警示
			if (m_iTotalEarn != GameRoot.Instance.m_ServerData._iWinMoney) {
				String erroInfo = "[client] Win:" + m_iTotalEarn + " Bet:" + GameRoot.Instance.m_GameControl._iBetMoney + 
				"[Service] Win:" + GameRoot.Instance.m_ServerData._iWinMoney + 
				"[Game] Packet:" + Utility.CArrays.ToString(GameRoot.Instance.m_ServerData.m_btAryServerData);
				MainService.sendScoreErrorToGoogle (erroInfo, "GameSrvice003盤面計算錯誤");
				// Whatever the client computed, m_iTotalEarn ends equal to the server's
				// _iWinMoney.
				m_iTotalEarn = GameRoot.Instance.m_ServerData._iWinMoney;
			}		
		}

		//找排 8x x x 7 大致上是由第一列開始向第二第三捜索相連的符號
		private void checkLatter(int targetNum){
			last = 99;
			scorePos.Clear ();
			scoreTemp.Clear();

			// Walks the columns left to right, counting the cells in each that hold the target or
			// 11, and stops at the first column with none. For example, counts 2, 1, 1, 0 give
			// scoreTemp = [2, 1, 1].
			for (var i = 0; i < 5; i++) {
				int scoreCount = 0;
				for (var j = 0; j < 3; j++) {
					if (result [i][j] != targetNum) {
						if (result [i][j] != 11) {
							continue;
						}
					}
					
					if (result [i][j] != 11) {
						last = targetNum;
					}
					scoreCount ++;
					scorePos.Add (i + j * 5);
				}

				if (scoreCount == 0)
					break;
				
				scoreTemp.Add (scoreCount);
			}
			
			// A target of 11 pays only when all 5 columns contain 11. Any other target needs at
			// least one real target cell and a run of 3 or more consecutive columns.
			if (targetNum == 11 && last == 99) {
				if (scoreTemp.Count == 5) {
					countScore (scoreTemp, 11);
					hasConnection.Add (11);
				}
			} else if (last != 99) {
				if (scoreTemp.Count >= 3) {
					countScore (scoreTemp, targetNum);
					hasConnection.Add (targetNum);
				}
			} 

		}

		//找排分數 8x x x 7 大致上是由第一列開始向第二第三捜索相連的符號
		private void countScore(List<int> scoreList, int scoreNum){
			int tempEarn = 0;
			m_iTotalLine = 1;

			for (int j = 0; j < scoreList.Count; j++) {
				// Multiplies the per-column counts; for example, [2, 1, 1] gives 2 ways.
				m_iTotalLine *=  scoreList [j];
			}

			if (scoreNum != 11) {
				// The rate is looked up by symbol and by run length minus 3, so runs of 3, 4 and 5
				// use entries 0, 1 and 2. For example, 2 ways of a 3-long run at bet 10 adds 2 *
				// 10 * rate before the divide by 10.
				tempEarn = GameData.m_BaseRate [scoreNum] [scoreTemp.Count - 3] * m_iTotalLine * GameRoot.Instance.m_GameControl._iBetMoney;
			} else {
				// A run of symbol 11 across all 5 columns uses a fixed multiplier of 60 instead of
				// a rate-table entry.
				tempEarn = 60 * m_iTotalLine * (int)GameRoot.Instance.m_GameControl._iBetMoney;
			}
			m_iTotalEarn += tempEarn;
			addBackInfo (tempEarn);
		}

		//加入線圖位置
		private void addBackInfo(int thisEarn){
			m_sLineInfo msLine = new m_sLineInfo ();
			msLine.m_linePos.AddRange (scorePos);
			// Each line win is divided by 10 on its own, so after rounding the line wins can add
			// up to less than the total.
			msLine.m_lineEarn = thisEarn / 10;
			listReturnAllLine.Add (msLine);
			scorePos.Clear ();
		}

		public class m_sLineInfo{
			public List<int> m_linePos = new List<int>();
			public int m_lineEarn;
		}

	}
}
