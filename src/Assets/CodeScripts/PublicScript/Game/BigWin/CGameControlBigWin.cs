/*
 * Shows the big-win banner. The tier comes from how many times the bet was won, and the amount
 * counts up from 0 over m_fRunTime seconds. When the count finishes, the share button takes over
 * for m_fShareTime seconds with onEnd as its end callback. onEnd hides the banner and calls the
 * caller's callback once, and OnDestroy kills a tween still running.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

namespace Public
{
    /// <summary>
    /// 大獎特效：依得分是押注的幾倍顯示 BIG / MEGA / HUGE，分數由 0 跑到得分，
    /// 之後顯示 Facebook 分享鈕一段時間(CBigWinFBShare)，時間到關閉並通知呼叫端
    /// </summary>
    public class CGameControlBigWin : MonoBehaviour
    {
        [SerializeField]
        private UITools.UICharGenerator m_chargeneratorMoney;
        [SerializeField]
        private GameObject[] m_aryTitle = new GameObject[3];           // BIG、MEGA、HUGE
        [SerializeField]
        private CBigWinFBShare m_fbShare;
        [SerializeField]
        private int[] m_aryTimes = new int[] { 30, 50, 100 };          // 各等級的最低倍數
        [SerializeField]
        private float m_fRunTime = 3f;                                  // 分數跑完的秒數
        [SerializeField]
        private float m_fShareTime = 3f;                                // 分享鈕停留的秒數
        [SerializeField]
        private AudioClip m_audioclipBigWin;

        private UnityAction m_unityaction;
        private Tween m_tweenMoney;

        void Awake()
        {
            gameObject.SetActive(false);
        }

        public void showBigWinMoney(int _iWinMoney, int _iBetMoney, UnityAction _unityaction)
        {
            m_unityaction = _unityaction;

            // Tier 0 (BIG) is the default, and the loop starts at 1, so m_aryTimes[0] is never
            // checked. With bet 10 and win 600, tier 1 applies (600 ≥ 500) but not tier 2 (600 <
            // 1000), so MEGA shows; a bet of 0 keeps tier 0.
            int iLevel = 0;
            for (int i = 1; i < m_aryTimes.Length; i++)
            {
                if (_iBetMoney > 0 && _iWinMoney >= _iBetMoney * m_aryTimes[i])
                    iLevel = i;
            }
            for (int i = 0; i < m_aryTitle.Length; i++)
                m_aryTitle[i].SetActive(i == iLevel);

            m_fbShare.gameObject.SetActive(false);
            gameObject.SetActive(true);
            SoundPlayer.PlaySound(m_audioclipBigWin, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, 1f);

            int iMoney = 0;
            m_chargeneratorMoney.ShowWork("0");
            // The amount tweens as an int and is shown with N0 thousands separators, for example
            // 12,500.
            m_tweenMoney = DOTween.To(() => iMoney, x => { iMoney = x; m_chargeneratorMoney.ShowWork(x.ToString("N0")); }, _iWinMoney, m_fRunTime)
                .OnComplete(() => m_fbShare.showShareBtn(CBigWinFBShare.EWinType.BIG + iLevel, m_fShareTime, onEnd));
        }

        private void onEnd()
        {
            m_tweenMoney = null;
            gameObject.SetActive(false);

            // The callback is copied and cleared before it runs, so a callback that starts another
            // big win keeps the new callback.
            UnityAction unityaction = m_unityaction;
            m_unityaction = null;
            if (unityaction != null)
                unityaction();
        }

        void OnDestroy()
        {
            if (m_tweenMoney != null)
                m_tweenMoney.Kill();
        }
    }
}
