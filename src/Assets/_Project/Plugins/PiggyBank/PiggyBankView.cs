/*
 * Piggy bank dialog. Initial shows the amounts, picks the heading sprite, hooks the buy and close
 * handlers and opens the dialog. Buying shows the crack and requests the product purchase.
 * OnBuySuccess, relayed by PiggyBankMgr, breaks the pig and locks closing. PigAniCall's wash
 * callback then queues the money reward and plays the wash animation, and BreakOver unlocks
 * closing.
 */
using UnityEngine;
using UnityEngine.UI;
using UITools;
using WillKeepToRest;

namespace PiggyBank
{
    public class PiggyBankView : CGenerallyDialogView
    {
        #region 變數
        private const string STR_BASE_MONEY = "c";
        private PiggyBankData.PigData m_PigData = null;

        [SerializeField]
        private PigAniCall m_PigAniCall = null;
        /// <summary>
        /// 目前數值
        /// </summary>
        [SerializeField]
        private UIModifiedCharGenerator m_uiNowMoney = null;
        /// <summary>
        /// 可領取數值
        /// </summary>
        [SerializeField]
        private UIModifiedCharGenerator m_uiGetMoney = null;
        /// <summary>
        /// 裂痕
        /// </summary>
        [SerializeField]
        private Image m_imgCrack = null;

        [SerializeField]
        private Image m_imgWord = null;

        [SerializeField]
        private Button m_btnBuy = null;

        [SerializeField]
        private Sprite[] m_sprWord = null;

        [SerializeField]
        private Transform m_tfMoneyWash = null;

        [SerializeField]
        private GameObject m_objPig = null;

        [SerializeField]
        private GameObject m_objPigBreakEffect = null;
        #endregion

        public void Initial(PiggyBankData.PigData _PigData)
        {
            m_PigData = _PigData;
            m_uiNowMoney.ShowWords(STR_BASE_MONEY + m_PigData.m_iMoney.ToString("N0"));
            // Both labels show the current amount with "N0" grouping.
            m_uiGetMoney.ShowWords(STR_BASE_MONEY + m_PigData.m_iMoney.ToString("N0"));
            m_PigAniCall.SetWashCallBack(WashMoney);

            m_btnBuy.onClick.AddListener(OnClickBuy);

            // Sprite index 1 is used only when the amount equals the maximum exactly, so m_sprWord
            // needs at least two entries.
            if (_PigData.m_iMoney == _PigData.m_iMaxMoney)
            {
                m_imgWord.sprite = m_sprWord[1];
            }
            else
            {
                m_imgWord.sprite = m_sprWord[0];
            }
            m_imgWord.SetNativeSize();


            AddEventOnClickReturnAndCloseButton(OnClose);

            startShowDialog();
        }

        private void OnClickBuy()
        {
            m_imgCrack.enabled = true;
            CUIRewardBox.setClickBtnTransform(m_btnBuy.transform);
            IAP.CStorageCenter.getInstance.BuyProductID(m_PigData.m_sProductID);
        }
        public void OnBuySuccess()
        {
            m_objPig.SetActive(false);
            m_objPigBreakEffect.SetActive(true);
            PiggyBankIcon._instance.Reset();
            // Forced close and the close button stay off until BreakOver, so the dialog cannot be
            // dismissed mid-animation.
            setCanBeForcedOff(false);
            m_btnClose.image.enabled = false;
        }


        private void WashMoney()
        {
            // Queues the stored amount on CUIRewardBox, then plays the wash animation at
            // m_tfMoneyWash, which calls BreakOver when done.
            CUIRewardBox.addItem(1, m_PigData.m_iMoney);
            CUIRewardBox.showJustWashAni(BreakOver, m_tfMoneyWash);
        }

        private void BreakOver()
        {
            setCanBeForcedOff(true);
            m_btnClose.image.enabled = true;
        }

        private void OnClose()
        {
            // Re-enables the icon that PiggyBankIcon disabled on click.
            PiggyBankIcon._instance.SetIconEnable(true);
        }
    }
}
