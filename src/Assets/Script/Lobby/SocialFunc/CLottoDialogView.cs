/*
 * Lotto dialog that refuses a forced close while a draw is running, or while the lotto button
 * state is unconfirmed. It checks both through the CLottoViewMgr on the same GameObject, which
 * Awake caches after base setup.
 */
using UnityEngine;

namespace Lobby
{
    public class CLottoDialogView : CGenerallyDialogView
    {
        /// <summary>
        /// 主要控制項
        /// </summary>
        /// <returns></returns>
        CLottoViewMgr m_lottoViewMgr;

        /// <summary>
        /// 是否可以關閉
        /// </summary>
        /// <returns></returns>
        public override bool canBeForcedOff()
        {
            bool bReturn = true;

            if (m_lottoViewMgr.m_lottobutton._bLottoInOperation)
            {//中獎或沒中獎狀態中
                bReturn = false;
            }
            else if (!m_lottoViewMgr.m_lottobutton._bButtonStatus)
            {//按鈕狀態是否確認
                // Besides refusing, it shows the leave-confirmation message so the player can
                // decide.
                bReturn = false;
                m_lottoViewMgr.showMsgBox(CLottoViewMgr.ELottoMesssage.USE_LEAVE);
            }

            return bReturn;
        }

        protected override void Awake()
        {
            base.Awake();
            m_lottoViewMgr = this.GetComponent<CLottoViewMgr>();
        }
    }
}
