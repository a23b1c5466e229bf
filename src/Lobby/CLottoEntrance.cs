/*
 * Shows the player's lottery ticket count, read from the global player manager, on the toolbar.
 * The count is drawn once at Start and again whenever refresh is called.
 */
using UnityEngine;
using UnityEngine.UI;
using UITools;

namespace Lobby
{
    /// <summary>
    /// 工具列上的樂透入口：按鈕與玩家持有的樂透券數
    /// </summary>
    public class CLottoEntrance : MonoBehaviour
    {
        public Button m_btnLotto;

        [SerializeField]
        private UIModifiedCharGenerator m_charTicket;

        private void Start()
        {
            refresh();
        }

        public void refresh()
        {
            m_charTicket.ShowWords(CGameMgr._instacne._playerMgr._iLotteryTicket.ToString());
        }
    }
}
