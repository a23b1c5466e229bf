/*
 * Drives the lobby wheel entrance. About once a second it reads the seconds until the next wheel
 * from the player manager. It then shows an mm:ss countdown in the normal or speed-up label, or
 * m_imgFreeSpin when time is up. Level bars show how many times the wheel was played, and
 * refreshStatus switches between the Go image with its effect and the speed-up image. setUIMode
 * keeps the three timer displays exclusive and toggles them only when the mode changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UITools;
using DG.Tweening;

namespace Lobby
{
    public class CWheelEntrance : MonoBehaviour
    {
        public Button m_wheelBtn;

        [SerializeField]
        private UIModifiedCharGenerator m_charGenTimer;
        [SerializeField]
        private UIModifiedCharGenerator m_charSpeedupTimer;
        [SerializeField]
        private Image[] m_aryLevelBar;
        [SerializeField]
        private Image m_imageGo;
        [SerializeField]
        private Image m_imageSpeedUp;
        [SerializeField]
        private GameObject m_barFullAni;
        [SerializeField]
        private RawImage m_luckyWheelEffect;
        private float m_fTime;
        private int m_iNowSec;
        private string m_sTime = string.Empty;

        [SerializeField]
        private Image m_imgFreeSpin;

        /// <summary>
        /// Timer display states; NULL is the starting value so the first INIT call always applies.
        /// </summary>
        enum EuiMode : int
        {
            INIT = 0,
            TIME_NOR,
            TIME_SPEEDUP,
            TIME_UP,
            NULL
        }

        private EuiMode m_eUIModeNow = EuiMode.NULL;

        void Awake()
        {
            // INIT hides all timer displays before refreshAll picks the real mode.
            setUIMode(EuiMode.INIT);
            refreshAll();
        }

        void Update()
        {
            m_fTime += Time.deltaTime;
            // Subtracting 1 instead of resetting keeps the leftover fraction, so refreshes stay
            // near one per second.
            if (m_fTime > 1)
            {
                m_fTime--;
                refreshTimer();
            }
        }

        private void refreshTimer()
        {
            m_iNowSec = (int)CGameMgr._instacne._playerMgr._iNextWheelSec;
            if(m_iNowSec > 0)
            {
                // TimeSpan prints hh:mm:ss here, and dropping the first three characters leaves
                // mm:ss, so 125 seconds shows as 02:05.
                m_sTime = sec2strHMS(m_iNowSec).Substring(3);
                updateUITimer(m_sTime, CGameMgr._instacne._playerMgr._bWheelSpeedUpMode);
            }
            else
            {
                setUIMode(EuiMode.TIME_UP);
                // Once time is up, status is re-read only while the Go image is hidden, not on
                // every tick.
                if(!m_imageGo.gameObject.activeSelf)
                {
                    refreshStatus();
                }
            }
           
        }

        private void updateUITimer(string _sTime, bool _bSpeedUpMode)
        {
            if (_bSpeedUpMode)
            {
                m_charSpeedupTimer.ShowWords(m_sTime);
                setUIMode(EuiMode.TIME_SPEEDUP);
            }
            else
            {
                m_charGenTimer.ShowWords(m_sTime);
                setUIMode(EuiMode.TIME_NOR);
            }
        }

        
        private string sec2strHMS(int _iSec)
        {
            return System.TimeSpan.FromSeconds(_iSec).ToString();
        }
      
    
        public void refeshWheelTimes()
        {
            for (int i = 0; i < m_aryLevelBar.Length; ++i)
            {
                // Bar i is shown when i is below the play count: with 3 plays, bars 0 to 2 appear.
                int j = (i < (int)CGameMgr._instacne._playerMgr._iWheelPlayCount)? 1 : 0;
                m_aryLevelBar[i].gameObject.SetActive(j == 1);
            }

            // The full-bar animation shows from 6 plays on.
            m_barFullAni.gameObject.SetActive(CGameMgr._instacne._playerMgr._iWheelPlayCount >= 6);
        }

        private void refreshStatus()
        {
                bool bEnable = CGameMgr._instacne._playerMgr._bEnableWheelGame;
            m_imageGo.gameObject.SetActive(bEnable);
            m_luckyWheelEffect.gameObject.SetActive(bEnable);
            m_imageSpeedUp.gameObject.SetActive(!bEnable);
        }

        public void refreshAll()
        {
            refreshStatus();
            refeshWheelTimes();
            refreshTimer();
        }

        private void setUIMode(EuiMode _eUIMode)
        {
            // Repeated calls with the current mode change nothing; TIME_UP and NULL both fall to
            // the last branch, which shows m_imgFreeSpin.
            if(_eUIMode != m_eUIModeNow)
            {
                if(_eUIMode == EuiMode.INIT)
                {
                    m_charSpeedupTimer.gameObject.SetActive(false);
                    m_charGenTimer.gameObject.SetActive(false);
                    m_imgFreeSpin.gameObject.SetActive(false);
                }
                else if(_eUIMode == EuiMode.TIME_NOR)
                {
                    m_charSpeedupTimer.gameObject.SetActive(false);
                    m_charGenTimer.gameObject.SetActive(true);
                    m_imgFreeSpin.gameObject.SetActive(false);
                }
                else if(_eUIMode == EuiMode.TIME_SPEEDUP)
                {
                    m_charSpeedupTimer.gameObject.SetActive(true);
                    m_charGenTimer.gameObject.SetActive(false);
                    m_imgFreeSpin.gameObject.SetActive(false);
                }
                else
                {
                    m_charSpeedupTimer.gameObject.SetActive(false);
                    m_charGenTimer.gameObject.SetActive(false);
                    m_imgFreeSpin.gameObject.SetActive(true);
                }


            }
            m_eUIModeNow = _eUIMode;
        }
    }
}
