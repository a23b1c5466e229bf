/*
 * Drives four cup multiplier displays, where each cup shows either an "x" text or, when it has no
 * valid odds, a collect image instead. init builds per-cup timers and resets the displays, and
 * setAllOdds fills all four cups at once. showRadomOdds starts a staggered roll: each cup waits
 * its own delay, then shows random entries from the row chosen by setOddsLevel every frame for a
 * fixed duration, then settles on its final value. Update advances every timer, so the IBonusPause
 * methods freeze delays, rolls and the final callback together. A shared counter of still-rolling
 * cups decides when the sound stops and the end callback is scheduled.
 */
using UnityEngine;
using UnityEngine.UI;
using UITools;
using UnityEngine.Events;
using Public;
using AcTween;

namespace BonusGame06
{
    /// <summary>
    /// 負責Odds顯示的腳本
    /// </summary>
    public class OddsMgr : MonoBehaviour,IBonusPause
    {
        /// <summary>
        /// 杯子數量
        /// </summary>
        private static int CUP_NUM;

        /// <summary>
        /// 4個杯子倍率物件
        /// </summary>
        [SerializeField]
        private Image[] m_imgCollect;
        /// <summary>
        /// 4個倍率顯示
        /// </summary>
        [SerializeField]
        private UIModifiedCharGenerator[] m_uimcgOdds;

        /// <summary>
        /// 4個倍率開始滾動前的延遲時間
        /// </summary>
        [SerializeField]
        private float[] m_fAryDelayTime;

        /// <summary>
        /// 倍率滾動時間
        /// </summary>
        [SerializeField]
        private float m_fRadomDuration = 1f;
        /// <summary>
        /// 倍率滾動完成後的延遲時間
        /// </summary>
        [SerializeField]
        private float m_fRadomEndDelayTime = 1f;

        /// <summary>
        /// 短回call用的虛擬計時器
        /// </summary>
        private CVirtualTween m_CallbackDelayTimer = new CVirtualTween();
        /// <summary>
        /// 每個杯子開始滾動前的延遲計時器
        /// </summary>
        private CVirtualTween<int>[] m_DelayTimer;
        /// <summary>
        /// 每個倍率滾動時的計數器
        /// </summary>
        private CVirtualTween<int>[] m_RadomTimer;


        /// <summary>
        /// 倍率滾動完畢後顯示的最終倍率
        /// </summary>
        private string[] m_sAryFinalOdds;

        /// <summary>
        /// Text that init shows on every cup before any odds are set.
        /// </summary>
        private string m_sInitNum = "x0";

        /// <summary>
        /// 滾動的倍率陣列
        /// </summary>
        private readonly string[][] m_iAryRadomOdds = new string[3][]
        {
            new string[]{ "x2", "x3", "x4", "x5", "x6", "x7", "x8", "x9", "x10", "x15" },
            new string[]{ null, "x3", "x5", "x6", "x7", "x8", "x9", "x10", "x15", "x20", "x30", "x40", "x50", "x60" },
            new string[]{ null, "x3", "x5", "x10", "x15", "x30", "x50", "x60", "x70", "x80", "x90", "x100", "x150" },
        };

        /// <summary>
        /// 尚未停止滾動的杯子數
        /// </summary>
        private int m_iRadomCount;

        /// <summary>
        /// 呼叫停止滾動callback用
        /// </summary>
        private UnityAction m_endCallback;

        /// <summary>
        /// 倍率設定的等級
        /// </summary>
        private int m_iLevel;

        /// <summary>
        /// Plays and stops the "ngRoll" sound around a roll; showRadomOdds calls it without a null
        /// check, so it must be assigned.
        /// </summary>
        [SerializeField]
        private BonusSoundMgr m_soundMgr;


        /// <summary>
        /// 是否更新計時器
        /// </summary>
        private bool m_bTimerActive = true;

        /// <summary>
        /// Must run before showRadomOdds, which uses the timer arrays created here; until then,
        /// Update skips its timer loop because the arrays are still null.
        /// </summary>
        public void init()
        {
            // Setup happens only when both inspector arrays hold exactly four cups, matching the
            // fixed 0 to 3 indexes used everywhere else; otherwise the timers stay null.
            if (m_imgCollect.Length == 4 && m_uimcgOdds.Length == 4)
            {
                m_RadomTimer = new CVirtualTween<int>[4];
                m_DelayTimer = new CVirtualTween<int>[4];
                for (int i = 0; i < 4; i++)
                {
                    m_RadomTimer[i] = new CVirtualTween<int>();
                    m_DelayTimer[i] = new CVirtualTween<int>();

                    // Hides the collect image so only the "x0" text shows.
                    m_imgCollect[i].enabled = false;
                    m_uimcgOdds[i].ShowWords(m_sInitNum);
                }
            }
        }

        /// <summary>
        /// 設定所有倍率顯示
        /// </summary>
        /// <param name="_iAryOdds"></param>
        public void setAllOdds(int[] _iAryOdds)
        {
            if (_iAryOdds != null && _iAryOdds.Length == 4)
            {
                for (int i = 0; i < 4; i++)
                {
                    // Only 1 through 999 count as real odds; zero, negatives and 1000 or more fall
                    // back to the collect image. Example: {5, 0, 1000, 120} shows x5, image,
                    // image, x120.
                    if (0 < _iAryOdds[i] && 1000 > _iAryOdds[i])
                    {
                        setOdds(i, "x" + _iAryOdds[i].ToString());
                    }
                    else
                    {
                        setOdds(i, null);
                    }
                }
            }
        }

        /// <summary>
        /// 設定某杯子的倍率顯示
        /// </summary>
        /// <param name="_iCupIndex">杯子編號</param>
        /// <param name="_sOdds">顯示的倍率</param>
        public void setOdds(int _iCupIndex, string _sOdds)
        {
            // Indexes outside 0 to 3 are ignored silently.
            if (0 <= _iCupIndex && 4 > _iCupIndex)
            {
                // A null string means the cup has no odds, so the collect image replaces the text.
                // The rolling rows for levels 1 and 2 start with null, so a rolling cup can
                // briefly flash this image.
                if (_sOdds != null)
                {
                    m_imgCollect[_iCupIndex].enabled = false;
                    m_uimcgOdds[_iCupIndex].ShowWords(_sOdds);
                }
                else
                {
                    m_imgCollect[_iCupIndex].enabled = true;
                    m_uimcgOdds[_iCupIndex].ShowWords(string.Empty);
                    
                }
            }
        }

        /// <summary>
        /// 設定倍率滾動的等級
        /// </summary>
        /// <param name="_iLevel"></param>
        public void setOddsLevel(int _iLevel)
        {
            // An out-of-range level is ignored, and the previous level stays in effect (0 until
            // set).
            if (0 <= _iLevel && m_iAryRadomOdds.Length > _iLevel)
            {
                m_iLevel = _iLevel;
            }
        }

        /// <summary>
        /// 讓四個杯子輪流滾動倍率 並顯示最後的倍率
        /// </summary>
        /// <param name="_iAryFinalOdds">最後擺出的倍率</param>
        /// <param name="_endCallback">4個杯子都停止後的Callback</param>
        public void showRadomOdds(int[] _iAryFinalOdds, UnityAction _endCallback)
        {
            // The callback is stored before the array is checked; with an invalid array no cup
            // starts rolling, so it is never invoked.
            m_endCallback = _endCallback;

            m_soundMgr.playSound("ngRoll");

            if (_iAryFinalOdds != null && _iAryFinalOdds.Length == 4)
            {
                m_sAryFinalOdds = new string[4];

                // Each onRadomOver decrements this, and the callback is scheduled only after all
                // four cups have finished.
                m_iRadomCount = 4;
                for (int i = 0; i < 4; i++)
                {
                    if (0 < _iAryFinalOdds[i] && 1000 > _iAryFinalOdds[i])
                    {
                        m_sAryFinalOdds[i] = "x" + _iAryFinalOdds[i].ToString();
                    }
                    else
                    {
                        m_sAryFinalOdds[i] = null;
                    }
                    // m_fAryDelayTime must hold at least four entries; the cup index is carried
                    // through the timer to onDelayTimeUp.
                    m_DelayTimer[i].delayToCallback(m_fAryDelayTime[i], onDelayTimeUp, i);
                }
            }
        }

        /// <summary>
        /// 其中一個杯子延遲時間到
        /// 開始倍率滾動
        /// </summary>
        /// <param name="_iOddsIndex">杯子編號</param>
        private void onDelayTimeUp(int _iOddsIndex)
        {
            // Second stage: while this timer is active, Update shows random odds for this cup each
            // frame.
            m_RadomTimer[_iOddsIndex].delayToCallback(m_fRadomDuration, onRadomOver, _iOddsIndex);
        }

        /// <summary>
        /// 一個杯子的倍率停止滾動,並顯示最後的倍率
        /// </summary>
        /// <param name="_iOddsIndex"></param>
        private void onRadomOver(int _iOddsIndex)
        {
            
            // Replaces the last random value shown with the final text, or with the collect image
            // when the final value was null.
            setOdds(_iOddsIndex, m_sAryFinalOdds[_iOddsIndex]);
            m_iRadomCount--;
            // Four completions are needed, so the cup that stops last in time triggers the end,
            // whatever its index.
            if (m_iRadomCount == 0)
            {
                m_soundMgr.stopSound("ngRoll");
                if (m_endCallback != null)
                {
                    // Waits m_fRadomEndDelayTime more so the final odds stay visible before the
                    // callback runs.
                    m_CallbackDelayTimer.delayToCallback(m_fRadomEndDelayTime, m_endCallback);
                }
            }
        }


        private void Update()
        {
            // While paused, no timer advances, so delays, rolls and the pending end callback all
            // resume where they stopped.
            if (m_bTimerActive)
            {
                if (m_RadomTimer != null && m_DelayTimer != null)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        m_DelayTimer[i].UpdateTween(true);
                        m_RadomTimer[i].UpdateTween(true);

                        if (m_RadomTimer[i].bIsActive)
                        {
                            // Unity's integer Random.Range excludes the upper bound, so any entry
                            // of the level's row can be picked. Example: level 0 has ten entries,
                            // so the index is 0 to 9.
                            setOdds(i, m_iAryRadomOdds[m_iLevel][Random.Range(0, m_iAryRadomOdds[m_iLevel].Length)]);
                        }

                    }
                }

                // Updated outside the null check because this timer is created with the object,
                // not in init.
                m_CallbackDelayTimer.UpdateTween(true);
            }
        }

        public void pauseAnimation()
        {
            // Only stops timer updates; whatever the cups currently show stays on screen.
            m_bTimerActive = false;
        }

        public void unPauseAnimation()
        {
            m_bTimerActive = true;
        }
    }
}
