/*
 * Runs the win presentation for one result of a 15-cell slot board and for any free-game rounds
 * that follow it. PlayAni marks and flashes the winning cells of the first result. When every
 * flash has reported back, it either respins for the next result or, on a full-board win, plays
 * the win animation. Each path ends by passing the win score to m_AddScore, and the owner must
 * then call OnAddScoreEnd, which either returns through m_AniCallBack or starts or continues the
 * free-game sequence. Initial, SetControlMgr and SetSoundMgr must be called before PlayAni.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

namespace GameService012
{
    /// <summary>
    /// 新增加backtoNormal
    /// </summary>
    public class VAniMgr
    {
        private Public.CGameControlMgr m_CGameControlMgr;
        CBarMachine m_Bar;
        LineAni m_LineAni;
        private GameData.AllWinData m_AllWinData;
        private GameData.WinData m_NowWinData;

        private GameData.SingleWinData m_NowSingleWinData;

        private PlayUnit[] m_AryPlayUnit;
        private FreeGameAni m_FreeGameAni;

        public AniCallBack m_AniCallBack;
        public AniCallBack m_BonusCallBack;

        /// <summary>
        /// The owner supplies this, and it must eventually lead to OnAddScoreEnd or the sequence
        /// stops.
        /// </summary>
        public AddScoreCallBack m_AddScore;

        private SoundMgr m_SoundMgr;

        private int m_iNowPlate;
        private int m_iFreeTime;
        private int m_iFreeNowCount;

        private float m_fFlashAniTime = 1.5f;
        private float m_fPlayAniTime = 1.5f;

        /// <summary>
        /// m_iCallBack counts animations started and m_iCallBackCount counts those finished. When
        /// the two match, the last callback has arrived and the finished count is reset to 0 for
        /// the next batch.
        /// </summary>
        private int m_iCallBack;
        private int m_iCallBackCount;

        /// <summary>
        /// There is one flag per board cell, indexed like m_AryPlayUnit, and 15 is also the count
        /// FlashAniBack treats as a full-board win.
        /// </summary>
        private bool[] m_bUnitWin = new bool[15];

        private List<int[]> m_iNowListAryIconData;

        private bool m_bFreeGmaeing;

        public delegate void AniCallBack();
        public delegate void AddScoreCallBack( int _iScore );

        public void Initial( PlayUnit[] _AryPlayUnit , CBarMachine _BarMachine , LineAni _LineAni , FreeGameAni _FreeGameAni)
        {
            m_AryPlayUnit = _AryPlayUnit;

            m_Bar = _BarMachine;
            m_LineAni = _LineAni;
            m_FreeGameAni = _FreeGameAni;
        }

        /// <summary>
        /// 負責顯現META
        /// </summary>
        /// <param name="_CGameControlMgr"></param>
        public void SetControlMgr( Public.CGameControlMgr _CGameControlMgr )
        {
            m_CGameControlMgr = _CGameControlMgr;
        }

        public void SetSoundMgr( SoundMgr _SoundMgr )
        {
            m_SoundMgr = _SoundMgr;
        }

        public void PlayAni( GameData.AllWinData _AllWinData , AniCallBack _CallBck)
        {
            m_iNowPlate = 0;
            m_iFreeNowCount = 0;

            m_AllWinData = _AllWinData;
            m_NowWinData = m_AllWinData.m_WinData;
            m_NowSingleWinData = m_NowWinData.m_listSingleWinData[ m_iNowPlate ];

            m_AniCallBack = _CallBck;
            // The number of free-game icon sets decides free play: 5 or more puts OnAddScoreEnd
            // into free-game mode, and fewer ends with m_AniCallBack.
            m_iFreeTime = m_AllWinData.m_ResultData.m_listAryiFreeIconData.Count;

            m_iNowListAryIconData = m_AllWinData.m_ResultData.m_iListAryIconData;

            bool _bHaveWinPatern = setWinUnit();

            DoFlashAni();

        }

        public void BonusBack()
        {
            // This finishes the round directly through the stored callback, skipping score and
            // free-game handling.
            m_AniCallBack();
        }

        private void DoFlashAni()
        {
            m_iCallBack = 0;

            m_SoundMgr.PlaySound( 3 , 0.7f );

            for( int i = 0; i < m_bUnitWin.Length; ++ i )
            {
                if ( m_bUnitWin[ i ] )
                {
                    m_AryPlayUnit[ i ].DoFlashAni( m_fFlashAniTime , FlashAniBack);
                    m_iCallBack ++;
                }
            }
        }

        //動畫閃爍結束
        private void FlashAniBack()
        {
            m_iCallBackCount ++;

            if ( m_iCallBackCount == m_iCallBack)
            {
                m_iCallBackCount = 0;
                // Fewer than 15 flashed cells means a respin for the next result, while a full
                // board goes straight to the win animation.
                if ( m_iCallBack != 15 )
                {
                    DoNextSpin();
                }
                else
                {
                    DoWinAni();
                }
            }
        }

        private void DoNextSpin()
        {
            m_iNowPlate ++;

            m_NowSingleWinData = m_NowWinData.m_listSingleWinData[ m_iNowPlate ];

            // ResetFinish runs on the bar before DoNextSpinOver is attached, and DoNextSpinOver
            // runs when the bar reports the special run finished.
            m_Bar.ResetFinish();

            m_Bar.m_RunFinish += DoNextSpinOver;
            m_Bar.SetSpecialRun( m_bUnitWin , m_iNowListAryIconData[ m_iNowPlate ] , true , 0.75f );
        }

        private void DoNextSpinOver()
        {
            bool _bHaveWinPatern = setWinUnit();

            if ( _bHaveWinPatern )
            {
                // While results remain, a win flashes again and the cascade continues; a win on
                // the last result plays the win animation. For example, with three results, plates
                // 0 and 1 flash and plate 2 plays the win animation.
                if ( m_iNowPlate < m_iNowListAryIconData.Count - 1 )
                {
                    DoFlashAni();
                }
                else
                {
                    DoWinAni();
                }
            }
            else
            {
                // A result with no winning cells ends the cascade and hands over the score at
                // once.
                m_AddScore( m_NowWinData.WinScore );
            }
        }

        //動畫播放
        private void DoWinAni()
        {
            m_iCallBack = 0;

            m_SoundMgr.PlaySound( 5 , 0.7f );

            for( int i = 0; i < m_bUnitWin.Length; ++ i )
            {
                if ( m_bUnitWin[ i ] )
                {   
                    // With fewer than 5 free sets, cells showing icon 9 are neither animated nor
                    // counted in m_iCallBack.
                    if ( 5 <= m_iFreeTime )
                    {
                        m_AryPlayUnit[ i ].DoWinAni( m_fPlayAniTime , AniBack );
                        m_iCallBack ++;
                    }
                    else
                    {
                        if ( m_AryPlayUnit[ i ].getIconIndex() != 9 )
                        {
                            m_AryPlayUnit[ i ].DoWinAni( m_fPlayAniTime , AniBack );
                            m_iCallBack ++;
                        }
                    }
                }
            }

            // If no cell animated, no AniBack call will come, so the score is added here instead.
            if( 0 == m_iCallBack )
            {
                m_AddScore( m_NowWinData.WinScore );
            }

			for(int i=0; i<m_NowWinData.m_list_iLine.Count; i++){
				m_LineAni.showLine(m_NowWinData.m_list_iLine[i]);
			}
        }

        private void AniBack()
        {
            m_iCallBackCount ++;
            if ( m_iCallBackCount == m_iCallBack )
            {
                m_iCallBackCount = 0;
                m_AddScore( m_NowWinData.WinScore );
            }
        }

        public void OnAddScoreEnd()
        {
            // With m_iFreeTime of 5, the first call plays the transition and runs round 0, showing
            // X5. Later calls raise m_iFreeNowCount and run rounds 1 to 4, showing X4 to X1. The
            // call after round 4 finds a count of 4, which is at least 4, and returns to normal,
            // giving 5 free rounds.
            if ( m_iFreeTime >= 5  )
            {
                if ( m_iFreeNowCount >= m_iFreeTime - 1)
                {
                    m_bFreeGmaeing = false;
                    PlayTurnNormalAni();
                }
                else
                {
                    if ( m_bFreeGmaeing )
                    {
                        m_iFreeNowCount ++;
                        m_CGameControlMgr.showCustomize( true , "X" +(m_iFreeTime - m_iFreeNowCount)  );
                        RunFreeSpin();
                    }
                    else
                    {
                        m_bFreeGmaeing = true;
                        PlayTurnFreeAni();
                    }
                }
            }
            else
            {
                m_AniCallBack();
            }
        }

        private void PlayTurnFreeAni()
        {
            m_FreeGameAni.TurnToFreeGame( m_iFreeTime , PlayTurnFreeAniOver );
            m_SoundMgr.PlayBGMusic( 1 );
        }

        private void PlayTurnFreeAniOver()
        {
            m_CGameControlMgr.showCustomize( true , "X" +(m_iFreeTime - m_iFreeNowCount)  );
            RunFreeSpin();
        }

        private void PlayTurnNormalAni()
        {
            m_CGameControlMgr.showCustomize( false , string.Empty );
            m_FreeGameAni.BackToNormal( PlayTurnNormalAniOver );
        }

        private void PlayTurnNormalAniOver()
        {
            m_SoundMgr.PlayBGMusic( 0 );
            m_AniCallBack();
        }

        private void RunFreeSpin()
        {
            m_iNowPlate = 0;

            //free game 輪數
            m_NowWinData = m_AllWinData.m_AryFreeWinData[ m_iFreeNowCount ];

            m_NowSingleWinData = m_NowWinData.m_listSingleWinData[ m_iNowPlate ];

            //free gmae iconinfo
            m_iNowListAryIconData = m_AllWinData.m_ResultData.m_listAryiFreeIconData[ m_iFreeNowCount ];

            m_Bar.ResetFinish();

            m_Bar.m_RunFinish += DoNextSpinOver;

            // All cells are cleared before the run, so the free spin starts with no cell marked as
            // won; setWinUnit fills them again when the run finishes.
            for( int i = 0 ; i < m_bUnitWin.Length; ++i )
            {
                m_bUnitWin[ i ] = false;
            }

            m_Bar.SetSpecialRun( m_bUnitWin , m_iNowListAryIconData[ m_iNowPlate ] , false , 0.5f );
        }

        /// <summary>
        /// 設定bool,true = 中獎 , false = 沒有中獎
        /// </summary>
        /// <returns><c>true</c>, if win unit was set, <c>false</c> otherwise.</returns>
        private bool setWinUnit()
        {
            bool _bHaveWinPatern = false;

            for( int i = 0; i < m_bUnitWin.Length; ++i)
            {
                m_bUnitWin[ i ] = false;
            }

            for( int i = 0; i < m_NowSingleWinData.m_listAryiWinUnit.Count; ++ i )
            {
                // Each win-unit entry is a cell index and must lie in 0 to 14, and a duplicate
                // entry just sets the same flag again.
                m_bUnitWin[ m_NowSingleWinData.m_listAryiWinUnit[ i ] ] = true; 

                _bHaveWinPatern = true;
            }

            return _bHaveWinPatern;
        }
    }
}
