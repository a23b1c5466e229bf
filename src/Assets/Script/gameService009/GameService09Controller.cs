/*
 * Runs one round of a game on a five-column grid of 19 cells. The controller wires up view
 * callbacks, hands server bytes to the shared GameData, scores the parsed result with LineCheck,
 * and then feeds the result, the win animation and the settlement back to the view. Control runs
 * from SendData to LineCheck, then LineCheckOver and SetResult. After that, the view's bar-stop
 * and win-animation callbacks lead to PlayWinAni and then SettleScore. GameData and GameRule are
 * singletons shared by these classes, and Initial must run before SendData or any other data call.
 */
using DG.Tweening;
using UnityEngine;
using Public;
using System;

namespace GameService009
{
    public class GameService09Controller : MonoBehaviour
    {
        private LineCheck m_CLineCheck;
        [SerializeField]
        private GameSerivice09View m_GameView;
        private GameData m_GameData;
        private CGameControlMgr m_CGameControlMgr;

        public void SetWinEffect(GameObject _go)
        {
            m_GameView.SetWinEffect(_go);
        }

        public void SetBigWin(GameObject _go)
        {
            m_GameView.SetBigWin(_go);
        }

        public void Initial(CGameControlMgr _ControllerMgr)
        {
            // Subscribing before m_GameView.Initial lets the view's callbacks reach this
            // controller from its first use. Initial should run once, since each call adds the
            // handlers again.
            m_GameView.m_BarStopCallBack += ResultCallBack;
            m_GameView.m_WinAniCallBack += PlayWinAniOver;
            m_GameView.m_CallBonus += CallBonus;
            m_GameView.Initial(_ControllerMgr);
            m_CLineCheck = new LineCheck();
            m_GameData = GameData.Instance;
            m_CGameControlMgr = _ControllerMgr;
        }
        public void InitEnterGame()
        {
            m_GameView.OnEnterGame();
        }
        public void InitData(int[] _Data)
        {
            m_GameView.InitBarData(_Data);
            m_GameData.SetSpareData(_Data);
        }

        public void SendData(byte[] Data)
        {
            // The bet is copied here so that LineCheck scores the round with the stake in force
            // when the data arrived.
            m_GameData.m_iBetMoney = m_CGameControlMgr._iBetMoney;
            // LineCheck is passed as a delegate rather than called, so scoring runs whenever
            // GameData invokes it.
            m_GameData.ParseData(Data, LineCheck);
        }

        public void StartRun()
        {
            m_GameView.StartRun();
        }
        public void SetResult()
        {
            m_GameView.SetResult(m_GameData.m_ResultData);
        }
        public void BonusOver(int _iBonusMoney)
        {
            // Bonus payouts accumulate until SettleScore adds them to the server amount, and
            // OnComplete then zeroes them.
            m_GameData.m_iBonusMoney += _iBonusMoney;
            m_GameView.BonusBack(_iBonusMoney);
        }
        private void LineCheck()
        {
            m_CLineCheck.CheckData(m_GameData.m_iBetMoney, m_GameData.m_ResultData, LineCheckOver);
        }
        private void PlayWinAni()
        {
            m_GameView.PlayWinAni(m_GameData.m_AllWinData);
        }
        private void CallBonus()
        {
            // Offline there is no server to run a bonus, so it finishes at once with zero. Online,
            // a single start-bonus command byte is sent and this method does not call BonusOver.
            if (GameNetworkMgr._bOffline)
            {
                BonusOver(0);
            }
            else
            {
                GameNetworkMgr.Current.su(new byte[] { (byte)StructMainGame.CA_START_BONUS });
            }
        }

        private void SettleScore()
        {
            // The settled amount is the server money cast to int plus the bonus total; for
            // example, 500 and 120 give 620.
            m_GameView.SettleScore((int)m_GameData.iServerMoney + m_GameData.m_iBonusMoney);
            OnComplete();
        }

        private void OnComplete()
        {
            // Both totals are zeroed so the next round starts from nothing.
            m_GameData.m_iTotalMoney = 0;
            m_GameData.m_iBonusMoney = 0;
        }

        private void ResultCallBack()
        {
            PlayWinAni();
        }
        private void LineCheckOver(GameData.AllWinData _AllWinData)
        {
            // _AllWinData is null when nothing won, and that null is still passed on to GameData.
            m_GameData.CheckData(_AllWinData);
            SetResult();
        }
        private void PlayWinAniOver()
        {
            SettleScore();
        }

        // 遊戲物件被destroy的時候回收memory
        private void OnDestroy()
        {
            // m_GameData is only set in Initial, so this check covers a controller destroyed
            // before it was initialised.
            if (m_GameData != null)
                m_GameData.OnDestroy();

            // This drops the shared rule singleton, so the next GameRule.Instance builds a new
            // one.
            GameRule.Instance.OnDestroy();
        }
    }
    public class LineCheck
    {
        private ActionCallBack m_CallBack;
        private int m_iBetMoney = 0;
        private GameData.AllWinData m_AllWinData;
        private GameData.ResultData m_ResultData;
        /// <summary>
        /// Cell indices per column: column 0 holds cells 0-3, column 2 holds only cells 8-10, and
        /// column 4 holds cells 15-18. Icon data is indexed by these numbers.
        /// </summary>
        private readonly int[][] m_BarRule = new int[][]{
            new int[]{ 0,1,2,3 },
            new int[]{ 4,5,6,7 },
            new int[]{ 8,9,10 },
            new int[]{ 11,12,13,14 },
            new int[]{ 15,16,17,18 }
        };

        /// <summary>
        /// 檢查資料
        /// </summary>
        /// <param name="_ResultData">獎勵賠率</param>
        public void CheckData(int _iBetMoney, GameData.ResultData _ResultData, ActionCallBack _CallBack)
        {
            m_iBetMoney = _iBetMoney;
            m_CallBack = _CallBack;
            m_ResultData = _ResultData;
            // Clearing the previous result means a missing or mismatched input reports null
            // instead of the last round's wins.
            m_AllWinData = null;
            if (IsDataExist())
            {
                CheckResult();
            }
            // CheckOver runs whether or not scoring ran, so the callback fires exactly once per
            // call.
            CheckOver();
        }
        /// <summary>
        /// 判斷如果沒資料就算了
        /// 有資料就計算吧...
        /// </summary>
        private void CheckResult()
        {
            // 各項判斷參數
            int _iIconType = 0;
            int _CountType = 0;
            int _Rate = 1;  // 賠率
            int _iBarUnitCount = 0;
            int _iCount = 0;
            // The line heads are the four cells of the first column and the four of the last.
            int[] _allUnit = GameRule.Instance.m_LineHead;
            m_AllWinData = new GameData.AllWinData();
            m_AllWinData.m_ResultData = m_ResultData;

            // Each j is one result set; the icon and rate lists are parallel, as IsDataExist
            // checks.
            for (int j = 0; j < m_ResultData.DataCount; j++)
            {
                GameData.WinData m_WinData = new GameData.WinData();

                 _iBarUnitCount = 0;

                // Only the three middle columns are searched for bonus cells. Three or more cells
                // holding icon 7 anywhere there set the bonus flag, and each such cell is
                // recorded.
                for (int t = 1; t <= 3; t++)
                {
                    for (int tt = 0; tt < m_BarRule[t].Length; tt++)
                    {
                        if (m_ResultData.m_listAryiIconData[j][m_BarRule[t][tt]] == 7)
                        {
                            _iBarUnitCount++;
                            m_WinData.m_listAryiBonusUnit.Add(m_BarRule[t][tt]);
                        }
                    }
                }

                if (3 <= _iBarUnitCount) m_WinData.m_bBonus = true;
                for (int i = 0; i < _allUnit.Length; i++)
                {
                    GameData.SingleWinData m_WinDataSingle = new GameData.SingleWinData();

                    _iIconType = m_ResultData.m_listAryiIconData[j][_allUnit[i]];
                    // The rate starts from the given rate for this head and result set.
                    _Rate = m_ResultData.m_listAryiRateData[j][i];

                    _iCount = 0;
                    m_WinDataSingle.m_listAryiWinUnit.Add(_allUnit[i]);

                    // Heads 0-3 (the first column) scan right through columns 1-4, and the rest
                    // scan left from column 3 down to 0.
                    if (i < _allUnit.Length * 0.5)
                    {
                        for (int t = 1; t < m_BarRule.Length; t++)
                        {
                            _CountType = 0;

                            for (int j2 = 0; j2 < m_BarRule[t].Length; j2++)
                            {
                                if (_iIconType == m_ResultData.m_listAryiIconData[j][m_BarRule[t][j2]])
                                {
                                    _CountType++;

                                    m_WinDataSingle.m_listAryiWinUnit.Add(m_BarRule[t][j2]);
                                }
                            }
                            // A match multiplies the rate and adds one to the chain length, and
                            // the first column without a match ends the chain. Missing column 1 or
                            // 2 zeroes the rate, so a paying chain covers at least two columns
                            // after the head.
                            if (_CountType > 0)
                            {
                                // Example: head rate 1, column 1 has two matches, column 2 one,
                                // column 3 none. That gives rate 1*2*1=2 and count 2, and the
                                // break at column 3 keeps the rate.
                                _Rate *= _CountType;
                                _iCount++;
                            }
                            else
                            {
                                if (t <= 2)
                                {
                                    _Rate = 0;
                                }
                                break;
                            }
                        }
                    }
                    else
                    {
                        for (int t = m_BarRule.Length - 2; t >= 0; t--)
                        {
                            _CountType = 0;

                            for (int j2 = 0; j2 < m_BarRule[t].Length; j2++)
                            {
                                if (_iIconType == m_ResultData.m_listAryiIconData[j][m_BarRule[t][j2]])
                                {
                                    _CountType++;

                                    m_WinDataSingle.m_listAryiWinUnit.Add(m_BarRule[t][j2]);
                                }
                            }
                            if (_CountType > 0)
                            {
                                _Rate *= _CountType;
                                _iCount++;
                            }
                            else
                            {
                                // This mirrors the rightward rule: a gap in column 3 or 2 zeroes
                                // the rate, while a break at column 1 or 0 keeps it.
                                if (t >= 2)
                                {
                                    _Rate = 0;
                                }
                                break;
                            }
                        }
                    }

                    m_WinDataSingle.m_iIconType = _iIconType;
                    // Only non-zero rates are kept, and the cells collected for a zero-rate line
                    // are dropped with it.
                    if (_Rate != 0)
                    {
                        m_WinDataSingle.m_fWinScore = getScore(_iIconType, _Rate, _iCount);
                        m_WinData.iWinScore += (int)m_WinDataSingle.m_fWinScore;
                        m_WinData.m_listSingleWinData.Add(m_WinDataSingle);
                    }
                }
                // A result set is kept if it paid on any line or triggered the bonus, even with a
                // zero score.
                if (0 < m_WinData.m_listSingleWinData.Count || m_WinData.m_bBonus)
                {
                    m_AllWinData.AllWinScore += m_WinData.iWinScore;
                    m_AllWinData.m_listWinData.Add(m_WinData);
                }
            }
        }
        private void CheckOver()
        {
            // An AllWinData with no entries becomes null, so callers see null for both missing
            // data and no win.
            if (m_AllWinData != null && m_AllWinData.m_listWinData.Count <= 0)
            {
                m_AllWinData = null;
            }

            m_CallBack(m_AllWinData);
        }

        private bool IsDataExist()
        {
            if (m_ResultData != null)
            {
                if (m_ResultData.m_listAryiIconData.Count > 0)
                {
                    // The icon and rate lists must have the same count because CheckResult indexes
                    // both with j.
                    return m_ResultData.m_listAryiIconData.Count == m_ResultData.m_listAryiRateData.Count ? true : false;
                }
            }
            return false;
        }

        public delegate void ActionCallBack(GameData.AllWinData _AllWinData);

        /// <summary>
        /// 取得分數
        /// </summary>
        /// <param name="_iIconType">圖示類型</param>
        /// <param name="_iRate">連線數賠率</param>
        /// <param name="_iCount">圖示連線數</param>
        /// <returns></returns>
        private int getScore(int _iIconType, int _iRate, int _iCount)
        {
            float _fScore = 0;
            // The row is the chain length minus two (0-2 for 2-4 matched columns after the head),
            // and the column is the icon type. For example, icon 3, rate 2, count 2 and bet 100
            // give 0.05 * 200 = 10. The int cast truncates any fraction.
            _fScore = GameRule.Instance.m_fAryWinRule[_iCount - 2][_iIconType] * (_iRate * m_iBetMoney);
            return (int)_fScore;
        }
    }
    public class GameRule
    {
        public static int BAR_COUNT;
        public static int ICON_TYPE;
        public static int MAX_UNIT;
        public static int BONUS_TYPE;

        public readonly int[] BAR_UNIT = new int[] { 2, 2, 4, 3, 4, 2, 2 };

        public readonly int[] m_LineHead =
        {
            0, 1, 2, 3, 15,16,17,18
        };

        /// <summary>
        /// Row 1 is twice row 0 and row 2 is eight times row 0. Within each row, values rise evenly
        /// with icon type.
        /// </summary>
        public readonly float[][] m_fAryWinRule = new float[][]{
            new float[]{0.02f,0.03f,0.04f,0.05f,0.06f,0.07f,0.08f},
            new float[]{0.04f,0.06f,0.08f,0.10f,0.12f,0.14f,0.16f},
            new float[]{0.16f,0.24f,0.32f,0.40f,0.48f,0.56f,0.64f}
        };

        private GameRule() { }

        private static GameRule instance = null;

        public static GameRule Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameRule();
                }
                return instance;
            }
        }

        /// <summary>
        /// Clearing the static field makes Instance build a fresh GameRule on next use, while
        /// existing references keep the old one.
        /// </summary>
        public void OnDestroy()
        {
            if (instance != null)
            {
                instance = null;
            }
        }
    }
}
