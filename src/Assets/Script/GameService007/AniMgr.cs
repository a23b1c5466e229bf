/*
 * Runs the win sequence on a 16-unit board of 4 bars with 4 units each, as a chain of counted
 * callbacks. Each phase calls CallReset, starts animations while counting them in m_iAniCount, and
 * every completion callback adds to m_iAniBackCount. When the two counts match, the next phase
 * starts: PlayAni, then FreezeAni, then PlayExpAni, then the end callback. The bonus path runs
 * PlayBonus and BonusAniRunOver instead. MoveUnitUp refills the board from GameData, or from
 * random values offline, indexed by m_iRound. setPlayUnit and setBarUnit must be called before any
 * playback.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameService007
{
    public class AniMgr
    {
        /// <summary>
        /// Bars indexed 0 to 3, matching the rows of m_iAryReData and BAR_COUNT.
        /// </summary>
        private PlayBarUnit[] m_AryBarUnit;
        /// <summary>
        /// Units indexed 0 to 15 (MAX_UNIT); line data and m_iAryFreeGameUnit hold indices into
        /// this array.
        /// </summary>
        private PlayUnit[] m_AryPlayUnit;

        private static int MAX_UNIT = 16;
        private static int BAR_COUNT = 4;
        private static int BAR_UNIT = 4;
        /// <summary>
        /// Exclusive upper bound for offline random icons, so the values run from 0 to 4.
        /// </summary>
        private static int ICON_TYPE = 5;

        public delegate void AniEndCallBack();
        /// <summary>
        /// Fired when a bonus, explosion or fall-down phase completes; BonusOverCheck and
        /// SetCallBack replace it.
        /// </summary>
        private event AniEndCallBack m_AniCallBack;

        public delegate void FreeGameCallBack(int[] _iAryResult);
        private event FreeGameCallBack m_FreeCallBack;

        /// <summary>
        /// Source of server-supplied refill and free-game data when not offline.
        /// </summary>
        private GameData m_GameData = GameData.getInstance();

        private List<LineData> m_AryLineData = new List<LineData>();

        private List<int> m_listReData = new List<int>();

        /// <summary>
        /// Round index passed to GameData. AddReData and OnFreeUnitSetOver advance it, and AniReset
        /// sets it back to 0.
        /// </summary>
        private int m_iRound = 0;

        /// <summary>
        /// 為了回吐動畫用
        /// </summary>
        private int m_iAniCount = 0;
        /// <summary>
        /// Completions received in the current phase; a phase ends when this equals m_iAniCount.
        /// </summary>
        private int m_iAniBackCount = 0;

        private bool m_bBonus = false;
        private bool m_bFreeBonus = false;
        /// <summary>
        /// While set, units 0, 3, 12 and 15 are kept out of scoring explosions and freezes.
        /// </summary>
        private bool m_bFreeGame = false;


        /// <summary>
        /// 回吐陣列
        /// </summary>
        private int[][] m_iAryReData = new int[4][];

        /// <summary>
        /// 免費遊戲的單位
        /// </summary>
        private readonly int[] m_iAryFreeGameUnit = new int[4] { 0, 3, 12, 15 };

        /// <summary>
        /// Durations scale with GameRule.g_Rate, so changing that rate speeds up or slows down
        /// every phase together.
        /// </summary>
        private float m_fPlayAniTime = 1.5f * GameRule.g_Rate;
        private float m_fFreezeTime = 0.5f * GameRule.g_Rate;
        private float m_fPlayExpAniTime = 0.6f * GameRule.g_Rate;

        public void setPlayUnit(PlayUnit[] _AryPlayUnit)
        {
            m_AryPlayUnit = _AryPlayUnit;
        }

        /// <summary>
        /// Only the first non-null assignment is kept; later calls leave the stored bars unchanged.
        /// </summary>
        public void setBarUnit(PlayBarUnit[] _AryBarUnit)
        {
            if (m_AryBarUnit == null)
                m_AryBarUnit = _AryBarUnit;
        }

        /// <summary>
        /// A bonus win plays only the first line's bonus animation. Any remaining lines are handled
        /// afterwards through BonusOverCheck.
        /// </summary>
        public void PlayWinAni(List<LineData> _AryLineData, bool _bBonus, bool _bFreeBonus)
        {
            m_AryLineData = _AryLineData;
            m_bBonus = _bBonus;
            m_bFreeBonus = _bFreeBonus;



            if (m_bBonus)
            {
                PlayBonus();
            }
            else
            {
                PlayAni();
            }
        }

        public void BonusOverCheck(AniEndCallBack _CallBack)
        {
            m_AniCallBack = _CallBack;

            if (0 < m_AryLineData.Count)
            {
                PlayAni();
            }
            else
            {
                PlayExpAni();
            }
        }

        /// <summary>
        /// 準備要免費遊戲的時候先清一次盤面
        /// </summary>
        public void ReadyFreeGame()
        {
            if (m_AryBarUnit == null || m_AryBarUnit.Length <= 0)
                return;

            for (int i = 0; i < m_AryBarUnit.Length; i++)
            {
                m_AryBarUnit[i].RemoveAssign(i);
            }
        }

        /// <summary>
        /// Re-enables every unit image, since PlayExpAni hides exploded ones. It then starts the
        /// free-unit setup on the four units, counting each one so that OnFreeUnitSetOver fires the
        /// result callback once all four report back.
        /// </summary>
        public void StartFreeGameAni(FreeGameCallBack _CallBack)
        {
            m_FreeCallBack = _CallBack;
            m_bFreeGame = true;

            for (int i = 0; i < m_AryPlayUnit.Length; i++)
            {
                m_AryPlayUnit[i].UnitImageEnable(true);
            }
            CallReset();

            for (int i = 0; i < m_iAryFreeGameUnit.Length; i++)
            {
                m_AryPlayUnit[m_iAryFreeGameUnit[i]].setFreeGameUnit(m_iAryFreeGameUnit[i], OnFreeUnitSetOver);
                m_iAniCount++;
            }
        }

        /// <summary>
        /// No unit animation runs here. After CallReset the count is set to 1, and the direct
        /// OnFreeUnitSetOver call brings the back-count to 1 as well, so the free-game result is
        /// delivered immediately.
        /// </summary>
        public void ContinueFreeGameAni(FreeGameCallBack _CallBack)
        {
            m_FreeCallBack = _CallBack;
            m_bFreeGame = true;

            if (m_AryBarUnit == null || m_AryBarUnit.Length <= 0)
                return;

            for (int i = 0; i < m_AryBarUnit.Length; i++)
            {
                m_AryBarUnit[i].ContinueRemoveAssign(i);

            }
            CallReset();
            m_iAniCount++;
            OnFreeUnitSetOver();
        }

        /// <summary>
        /// Turns off the free-unit effect on units 0, 3, 12 and 15 only.
        /// </summary>
        public void StopFreeGame()
        {
            m_bFreeGame = false;
            for (int i = 0; i < m_AryPlayUnit.Length; i++)
            {
                if (CheckFreeUnit(i))
                {
                    m_AryPlayUnit[i].PlayFreeUnitEffect(false);
                }
            }
        }


        /// <summary>
        /// 重置動畫
        /// </summary>
        public void AniReset()
        {
            m_iRound = 0;
        }

        public void SetCallBack(AniEndCallBack _CallBack)
        {
            m_AniCallBack = _CallBack;
        }

        #region 播放動畫

        /// <summary>
        /// 播放Bonus的地方
        /// </summary>
        private void PlayBonus()
        {
            CallReset();

            int _iUnitNum = 0;

            SoundMgr.GetInstance.PlaySound(6);

            for (int i = 0; i < m_AryLineData[0].iAryUnitData.Length; i++)
            {
                _iUnitNum = m_AryLineData[0].iAryUnitData[i];

                if (!m_AryPlayUnit[_iUnitNum].m_bDoAni)
                {
                    m_AryPlayUnit[_iUnitNum].PlayBonus(m_fPlayAniTime, BonusAniRunOver);
                }

                m_iAniCount++;
            }
        }

        /// <summary>
        /// 播放一般得分盤面
        /// </summary>
        private void PlayAni()
        {
            CallReset();

            int _iUnitNum = 0;

            SoundMgr.GetInstance.PlaySound(6);

            for (int i = 0; i < m_AryLineData.Count; i++)
            {
                for (int j = 0; j < m_AryLineData[i].iAryUnitData.Length; j++)
                {
                    _iUnitNum = m_AryLineData[i].iAryUnitData[j];

                    if (m_bFreeGame)
                    {
                        if (!CheckFreeUnit(_iUnitNum))
                        {
                            if (!m_AryPlayUnit[_iUnitNum].m_bDoAni)
                            {
                                m_iAniCount++;
                                m_AryPlayUnit[_iUnitNum].DoAni(m_fPlayAniTime, PlayAniRunOver, true, false);
                            }
                        }
                        else
                        {
                            if (!m_AryPlayUnit[_iUnitNum].m_bDoAni)
                            {
                                m_AryPlayUnit[_iUnitNum].DoAni(m_fPlayAniTime, null, true, true);
                            }
                        }
                    }
                    else
                    {
                        if (!m_AryPlayUnit[_iUnitNum].m_bDoAni)
                        {
                            m_iAniCount++;
                            m_AryPlayUnit[_iUnitNum].DoAni(m_fPlayAniTime, PlayAniRunOver, false, false);
                        }
                    }
                }


            }
        }

        /// <summary>
        /// Freezes the same winning units as PlayAni, except free units during free game, which get
        /// no freeze.
        /// </summary>
        private void FreezeAni()
        {
            CallReset();

            int _iUnitNum = 0;

            for (int i = 0; i < m_AryLineData.Count; i++)
            {
                for (int j = 0; j < m_AryLineData[i].iAryUnitData.Length; j++)
                {
                    _iUnitNum = m_AryLineData[i].iAryUnitData[j];

                    if (m_bFreeGame)
                    {

                        if (!CheckFreeUnit(_iUnitNum))
                        {
                            if (!m_AryPlayUnit[_iUnitNum].m_bDoAni)
                            {
                                m_iAniCount++;
                                m_AryPlayUnit[_iUnitNum].PlayFreeze(m_fFreezeTime, FreezeOver);
                            }
                        }
                    }
                    else
                    {
                        if (!m_AryPlayUnit[_iUnitNum].m_bDoAni)
                        {
                            m_iAniCount++;
                            m_AryPlayUnit[_iUnitNum].PlayFreeze(m_fFreezeTime, FreezeOver);
                        }
                    }
                }


            }
        }

        /// <summary>
        /// Explodes every unit marked bExplosion by an earlier phase. Each image is hidden first so
        /// that only the explosion shows.
        /// </summary>
        private void PlayExpAni()
        {
            CallReset();

            SoundMgr.GetInstance.PlaySound(5);

            for (int i = 0; i < m_AryPlayUnit.Length; i++)
            {
                if (m_AryPlayUnit[i].bExplosion)
                {
                    m_AryPlayUnit[i].UnitImageEnable(false);
                    m_AryPlayUnit[i].PlayExpAni(m_fPlayExpAniTime, ExplosionRunOver);
                    m_iAniCount++;
                }
            }
        }
        #endregion
        /// <summary>
        /// 讓爆破的單位上移一格的地方
        /// </summary>
        public void MoveUnitUp()
        {
            for (int i = 0; i < m_AryPlayUnit.Length; i++)
            {
                if (m_AryPlayUnit[i].bExplosion)
                {
                    m_AryPlayUnit[i].setPosUp();
                }
            }

            UnitFallDown();

        }

        /// <summary>
        /// 讓單位往下掉
        /// </summary>
        private void UnitFallDown()
        {
            CallReset();
            AddReData();

            for (int i = 0; i < m_AryBarUnit.Length; i++)
            {
                m_AryBarUnit[i].setDown(i, m_iAryReData[i], FallDownOver);

            }
        }

        /// <summary>
        /// 重設掛號
        /// </summary>
        private void CallReset()
        {
            m_iAniCount = 0;
            m_iAniBackCount = 0;
        }

        /// <summary>
        /// 新增回吐陣列
        /// </summary>
        private void AddReData()
        {
            m_listReData.Clear();
            int _iRandom = 0;
            int[] _reData = new int[16];


            for (int i = 0; i < BAR_COUNT; i++)
            {
                m_iAryReData[i] = new int[m_AryBarUnit[i].getExplosion()];
            }


            if (!GameNetworkMgr._bOffline)
            {
                // The row lengths are passed to GameData before the round's data is read.
                m_GameData.setDataLength(m_iAryReData);

                if (m_bFreeGame)
                {
                    _reData = m_GameData.getFreeData(m_iRound);
                }
                else
                {
                    _reData = m_GameData.getReData(m_iRound);
                }
            }

            for (int i = BAR_UNIT; i > 0; i--)
            {
                for (int j = 0; j < BAR_COUNT; j++)
                {
                    if (m_iAryReData[j].Length >= i)
                    {
                        if (GameNetworkMgr._bOffline)
                        {
                            m_iAryReData[j][i - 1] = Random.Range(0, 5);
                        }
                        else
                        {
                            m_iAryReData[j][i - 1] = _reData[_iRandom];
                        }
                        _iRandom++;
                    }
                }
            }

            // Advances the round so that the next refill reads the next set of server data.
            m_iRound++;

        }


        /// <summary>
        /// check array里面有沒有這個號碼
        /// </summary>
        /// <param name="iUnit"></param>
        /// <returns></returns>
        private bool CheckFreeUnit(int iUnit)
        {
            bool _bCheckFreeGame = false;
            for (int i = 0; i < m_iAryFreeGameUnit.Length; i++)
            {
                if (iUnit == m_iAryFreeGameUnit[i])
                {
                    _bCheckFreeGame = true;
                }
            }

            return _bCheckFreeGame;
        }

        #region 所有的AniCallBack
        /// <summary>
        /// Bonus回吐會執行到的地方(跟Play Ani不同)
        /// </summary>
        private void BonusAniRunOver()
        {
            m_iAniBackCount++;

            if (m_iAniBackCount == m_iAniCount)
            {
                m_bBonus = false;

                int _iUnitNum = 0;

                for (int i = 0; i < m_AryLineData[0].iAryUnitData.Length; i++)
                {
                    _iUnitNum = m_AryLineData[0].iAryUnitData[i];
                    m_AryPlayUnit[_iUnitNum].bExplosion = true;
                    m_AryPlayUnit[_iUnitNum].iIconIndex = -1;
                }

                m_AryLineData.RemoveAt(0);
                if (m_AniCallBack != null)
                {
                    m_AniCallBack();
                }
            }
        }
        /// <summary>
        /// 一般的播動畫回吐會執行到的地方
        /// </summary>
        private void PlayAniRunOver()
        {
            m_iAniBackCount++;

            if (m_iAniBackCount == m_iAniCount)
            {
                int _iUnitNum = 0;
                for (int i = 0; i < m_AryLineData.Count; i++)
                {
                    for (int j = 0; j < BAR_COUNT; j++)
                    {
                        _iUnitNum = GameRule.m_LineRule[m_AryLineData[i].iLine][j];

                        if (m_bFreeGame)
                        {
                            if (!CheckFreeUnit(_iUnitNum))
                            {
                                m_AryPlayUnit[_iUnitNum].bExplosion = true;
                            }
                        }
                        else
                        {
                            m_AryPlayUnit[_iUnitNum].bExplosion = true;
                        }
                    }
                }

                FreezeAni();
            }
        }

        private void FreezeOver()
        {
            m_iAniBackCount++;

            if (m_iAniBackCount == m_iAniCount)
            {
                PlayExpAni();
            }
        }

        /// <summary>
        /// When m_bFreeBonus is set, every explosion flag is cleared before the callback, so a
        /// later MoveUnitUp would raise no units. Otherwise the flags are kept for MoveUnitUp.
        /// </summary>
        private void ExplosionRunOver()
        {
            m_iAniBackCount++;

            if (m_iAniBackCount == m_iAniCount)
            {
                if (m_bFreeBonus)
                {
                    for (int i = 0; i < m_AryPlayUnit.Length; i++)
                    {
                        m_AryPlayUnit[i].bExplosion = false;
                    }
                    if (m_AniCallBack != null)
                    {
                        m_AniCallBack();
                    }

                }
                else
                {
                    if (m_AniCallBack != null)
                    {
                        m_AniCallBack();
                    }
                }
            }
        }

        /// <summary>
        /// Offline, free units get icon 0 and the rest get random icons from 0 to 4. Online, the
        /// whole array is replaced by GameData's free-start data for the current round. Both paths
        /// play the free-unit effect on the four units and then advance the round.
        /// </summary>
        private void OnFreeUnitSetOver()
        {
            m_iAniBackCount++;

            if (m_iAniBackCount == m_iAniCount)
            {
                int[] _ireturn = new int[MAX_UNIT];

                if (GameNetworkMgr._bOffline)
                {
                    for (int i = 0; i < _ireturn.Length; i++)
                    {
                        if (CheckFreeUnit(i))
                        {
                            _ireturn[i] = 0;
                            m_AryPlayUnit[i].PlayFreeUnitEffect(true);
                        }
                        else
                        {
                            _ireturn[i] = Random.Range(0, ICON_TYPE);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < _ireturn.Length; i++)
                    {
                        if (CheckFreeUnit(i))
                        {
                            m_AryPlayUnit[i].PlayFreeUnitEffect(true);
                        }
                    }

                    _ireturn = m_GameData.getFreeStartData(m_iRound);
                }

                m_iRound++;
                if (m_FreeCallBack != null)
                {
                    m_FreeCallBack(_ireturn);
                }
            }
        }
        #endregion
        /// <summary>
        /// Completes on the fourth callback, one for each bar started in UnitFallDown, no matter
        /// how many units actually fell.
        /// </summary>
        private void FallDownOver()
        {
            m_iAniBackCount++;

            if (m_iAniBackCount == 4)
            {
                if (m_AniCallBack != null)
                {
                    m_AniCallBack();
                }
            }
        }

        /// <summary>
        /// 一個印陣列的測試用
        /// </summary>
        /// <param name="_Array"></param>
        private void PrintArray(int[] _Array, string _sMessage = "陣列")
        {
            if (_Array == null || _Array.Length <= 0)
                return;

            string _sPrintMessage = string.Empty;

            for (int i = 0; i < _Array.Length; i++)
            {
                _sPrintMessage += _Array[i] + ",";
            }
        }


    }
}
