/*
 * Shows the round total for m_fShowTime seconds. show resets the timer and activates the object,
 * and Update, which Unity calls only while the object is active, adds frame time. Once time is up,
 * it hides the object and runs the callback once.
 */
using UnityEngine;

namespace Public
{
    /// <summary>
    /// 回合結束時的「YOU WIN」：顯示整回合的總得分，播完(_fShowTime 秒)後通知呼叫端
    /// </summary>
    public class YouWin : MonoBehaviour
    {
        public delegate void AniBack();

        [SerializeField]
        private UITools.UICharGenerator m_chargeneratorScore;
        [SerializeField]
        private float m_fShowTime = 2f;

        private AniBack m_aniBack;
        private float m_fTime;

        void Awake()
        {
            gameObject.SetActive(false);
        }

        public void show(int _iWinScore, AniBack _aniBack)
        {
            m_aniBack = _aniBack;
            m_fTime = 0f;
            m_chargeneratorScore.ShowWork(_iWinScore.ToString("N0"));
            gameObject.SetActive(true);
        }

        void Update()
        {
            m_fTime += Time.deltaTime;
            if (m_fTime < m_fShowTime)
                return;

            gameObject.SetActive(false);
            // The callback is cleared before it runs, so it fires once even if it calls show
            // again.
            AniBack aniBack = m_aniBack;
            m_aniBack = null;
            if (aniBack != null)
                aniBack();
        }
    }
}
