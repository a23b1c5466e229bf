/*
 * Adds a combo label to the win effect. setCombo stores the count and returns itself, allowing
 * setCombo(3).showEarnMoney(...). That call sets the label and hands the amount and callback to
 * CGameControlWinEffect. showYouWin clears the combo and shows the total, or calls back at once
 * when the total is zero.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Public
{
    /// <summary>
    /// 連續消除(連擊)的得分特效：每次得分顯示分數與目前連擊數，回合結束以 YouWin 顯示總得分
    /// </summary>
    public class ComboScore : MonoBehaviour, IComboWinEffect
    {
        [SerializeField]
        private CGameControlWinEffect m_winEffect;
        [SerializeField]
        private UITools.UICharGenerator m_chargeneratorCombo;
        [SerializeField]
        private YouWin m_youWin;

        private int m_iCombo;
        private UnityAction m_unityactionAddScoreEnd;

        public void setCallBack(UnityAction _unityaction)
        {
            m_unityactionAddScoreEnd = _unityaction;
        }

        public IComboWinEffect setCombo(int _iCombo)
        {
            m_iCombo = _iCombo;
            return this;
        }

        public void showEarnMoney(int _iMoney, UnityAction _unityaction, float _fDuration = 2f)
        {
            // A combo of 3 shows "x3"; a combo of 0 or 1 shows nothing.
            m_chargeneratorCombo.ShowWork(m_iCombo > 1 ? "x" + m_iCombo : string.Empty);
            m_winEffect.showEarnMoney(_iMoney, _unityaction, _fDuration);
        }

        public void showYouWin(int _iWinScore, YouWin.AniBack _uaEndCallback)
        {
            m_iCombo = 0;
            m_chargeneratorCombo.ShowWork(string.Empty);
            // A total of zero or less skips the YouWin display but still runs the callback.
            if (_iWinScore > 0)
                m_youWin.show(_iWinScore, _uaEndCallback);
            else if (_uaEndCallback != null)
                _uaEndCallback();
        }
    }
}
