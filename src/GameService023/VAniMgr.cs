/*
 * Drives the win presentation for a spin result that may hold several plates: plate 0 is the base
 * spin and each later plate is one free-game spin. Each step starts animations on PlayUnits,
 * records how many completion callbacks it expects in m_iCallBack, and moves on when
 * m_iCallBackCount reaches that number. Initial, SetControlMgr and SetSoundMgr must be called
 * before PlayAni, and the public OnAddScoreEnd and BonusBack are the entry points that resume the
 * chain after the score and bonus callbacks.
 */
using static GameService023.GameData;

namespace GameService023
{
    public class VAniMgr
    {
        public delegate void AniCallBack();
        public delegate void AddScoreCallBack(int _iScore);

        public AniCallBack m_BonusCallBack;
        public AddScoreCallBack m_AddScore;

        private AniCallBack m_AniCallBack;
        private PlayUnit[] m_AryPlayUnit;
        private CBarMachine m_Bar;
        private LineAni m_LineAni;
        private FreeGameAni m_FreeGameAni;
        private Public.CGameControlMgr m_CGameControlMgr;
        private SoundMgr m_SoundMgr;

        private AllWinData m_AllWinData;
        private SingleWinData m_NowSingleWinData;
        /// <summary>
        /// One flag per cell, sized for 20 cells; each index from 0 to 19 is looked up in the
        /// win-unit list of the current plate.
        /// </summary>
        private bool[] m_bUnitWin = new bool[20];
        private float m_fPlayAniTime = 1.5f;
        private int m_iNowPlate;
        private int m_iCallBack;
        private int m_iCallBackCount;

        public void Initial(PlayUnit[] _AryPlayUnit, CBarMachine _Bar, LineAni _LineAni, FreeGameAni _FreeGameAni)
        {
            m_AryPlayUnit = _AryPlayUnit;
            m_Bar = _Bar;
            m_LineAni = _LineAni;
            m_FreeGameAni = _FreeGameAni;
        }

        public void SetControlMgr(Public.CGameControlMgr _CGameControlMgr)
        {
            m_CGameControlMgr = _CGameControlMgr;
        }

        public void SetSoundMgr(SoundMgr _SoundMgr)
        {
            m_SoundMgr = _SoundMgr;
        }

        public void PlayAni(AllWinData _AllWinData, AniCallBack _CallBack)
        {
            m_AllWinData = _AllWinData;
            m_AniCallBack = _CallBack;
            m_iNowPlate = 0;
            DoWinAni();
        }

        public void BonusBack()
        {
            DoNextPlate();
        }

        /// <summary>
        /// 這一盤的連線: 中獎格子動畫與線
        /// </summary>
        private void DoWinAni()
        {
            m_NowSingleWinData = m_AllWinData.m_WinData.m_listSingleWinData[m_iNowPlate];
            for (int i = 0; i < m_bUnitWin.Length; i++)
            {
                m_bUnitWin[i] = m_NowSingleWinData.m_listAryiWinUnit.Contains(i);
            }

            m_iCallBack = 0;
            for (int i = 0; i < m_bUnitWin.Length; i++)
            {
                if (m_bUnitWin[i])
                {
                    m_AryPlayUnit[i].DoWinAni(m_fPlayAniTime, 1, AniBack);
                    m_iCallBack++;
                }
            }
            for (int i = 0; i < m_NowSingleWinData.m_list_iLine.Count; i++)
            {
                m_LineAni.showLine(m_NowSingleWinData.m_list_iLine[i]);
            }

            // With no winning cells, AniBack never fires, so the chain continues directly;
            // otherwise sound index 4 plays while the units animate.
            if (m_iCallBack == 0)
                OnAddScoreEnd();
            else
                m_SoundMgr.PlaySound(4);
        }

        private void AniBack()
        {
            m_iCallBackCount++;
            // m_iCallBackCount is shared by every phase and is reset to 0 when a phase completes,
            // so the next phase starts counting from zero; once all cell animations finish, the
            // plate's WinScore goes to m_AddScore.
            if (m_iCallBackCount == m_iCallBack)
            {
                m_iCallBackCount = 0;
                m_AddScore(m_NowSingleWinData.WinScore);
            }
        }

        public void OnAddScoreEnd()
        {
            if (m_NowSingleWinData.m_bBonus)
                DoBonusAni();
            else
                DoNextPlate();
        }

        /// <summary>
        /// bonus: bonus格子動畫, bonus影片, 再呼喚bonus
        /// </summary>
        private void DoBonusAni()
        {
            m_iCallBack = m_NowSingleWinData.m_listAryiBonusUnit.Count;
            for (int i = 0; i < m_NowSingleWinData.m_listAryiBonusUnit.Count; i++)
            {
                m_AryPlayUnit[m_NowSingleWinData.m_listAryiBonusUnit[i]].DoWinAni(m_fPlayAniTime, 1, BonusAniBack);
            }
        }

        private void BonusAniBack()
        {
            m_iCallBackCount++;
            if (m_iCallBackCount == m_iCallBack)
            {
                m_iCallBackCount = 0;
                // After the bonus cell animations, the video plays and then m_BonusCallBack is
                // raised; the chain resumes only when BonusBack is called.
                m_FreeGameAni.PlayBonusVideo(() => m_BonusCallBack());
            }
        }

        /// <summary>
        /// 第一盤之後的每一盤是一局free game
        /// </summary>
        private void DoNextPlate()
        {
            // Worked case with 3 plates: at plate 0, DoFreeAni leads into plate 1 ("X2"); plate 1
            // is below 2, so plate 2 runs ("X1"); plate 2 then falls through to BackToNormal. With
            // a single plate, plate 0 goes straight to m_AniCallBack.
            int iPlateCount = m_AllWinData.m_ResultData.m_iListAryIconData.Count;
            if (m_iNowPlate == 0 && iPlateCount > 1)
                DoFreeAni();
            else if (m_iNowPlate < iPlateCount - 1)
                RunFreeSpin();
            else if (iPlateCount > 1)
                BackToNormal();
            else
                m_AniCallBack();
        }

        private void DoFreeAni()
        {
            m_iCallBack = m_NowSingleWinData.m_listAryiFreeUnit.Count;
            for (int i = 0; i < m_NowSingleWinData.m_listAryiFreeUnit.Count; i++)
            {
                m_AryPlayUnit[m_NowSingleWinData.m_listAryiFreeUnit[i]].DoFreeAni(m_fPlayAniTime, 1, FreeAniBack);
            }
            // With no free-trigger cells there are no FreeAniBack calls, so the switch to free
            // game happens at once.
            if (m_iCallBack == 0)
                TurnToFreeGame();
        }

        private void FreeAniBack()
        {
            m_iCallBackCount++;
            if (m_iCallBackCount == m_iCallBack)
            {
                m_iCallBackCount = 0;
                TurnToFreeGame();
            }
        }

        private void TurnToFreeGame()
        {
            m_SoundMgr.PlayBGMusic(1);
            m_FreeGameAni.TurnToFreeGame(RunFreeSpin);
        }

        private void RunFreeSpin()
        {
            m_iNowPlate++;
            // The label shows the free spins still to come, counted after the increment; for
            // example, 3 plates at plate 1 shows "X2".
            m_CGameControlMgr.showCustomize(true, "X" + (m_AllWinData.m_ResultData.m_iListAryIconData.Count - m_iNowPlate));
            m_Bar.ResetFinish();
            // DoWinAni is attached to the bar's m_RunFinish before the special run starts with
            // this plate's icon data, so the win animation of the new plate follows the bar run.
            m_Bar.m_RunFinish += DoWinAni;
            m_Bar.SetSpecialRun(m_AllWinData.m_ResultData.m_iListAryIconData[m_iNowPlate]);
        }

        private void BackToNormal()
        {
            m_CGameControlMgr.showCustomize(false, string.Empty);
            m_FreeGameAni.BackToNormal(BackToNormalOver);
        }

        private void BackToNormalOver()
        {
            // Sound index 0 restores the base background music, which TurnToFreeGame had switched
            // to index 1.
            m_SoundMgr.PlayBGMusic(0);
            m_AniCallBack();
        }
    }
}
