/*
 * Lobby piggy bank button, reachable through a static instance set in Awake. ReceiveSavePercent
 * stores a percentage and switches to the full state at 100 or above. ShowSaveMoney plays the coin
 * animation only below 100. A click disables the button, then either flags a wait-for-game-end
 * status during a game or asks PiggyBankMgr to query the server. Reset restores the idle look
 * after a purchase.
 */
using UnityEngine;
using UnityEngine.UI;
namespace PiggyBank
{
    public class PiggyBankIcon : MonoBehaviour
    {

        /// <summary>
        /// Null until an icon runs Awake; afterwards it points at the most recently awakened icon.
        /// </summary>
        private static PiggyBankIcon m_PiggyBankIcon = null;

        private byte m_byPercent = 0;

        [SerializeField]
        Button m_btnPiggyBank = null;
        [SerializeField]
        Animator m_AniSaveMoney = null;
        [SerializeField]
        GameObject m_objMoneyFull = null;
        public static PiggyBankIcon _instance { get { return m_PiggyBankIcon; } }

        private PiggyBankIcon()
        {

        }
        void Awake()
        {
            m_PiggyBankIcon = this;

            // 按鈕建立監聽事件
            m_btnPiggyBank.onClick.AddListener(onClickBtn);
        }

        public void ReceiveSavePercent(byte _byPercent)
        {
            m_byPercent = _byPercent;
            if (_byPercent >= 100)
            {
                ShowFullMoney();
            }
        }
        public void ShowSaveMoney()
        {
            if (m_byPercent < 100)
            {
                // The button turns transparent while the coin animation plays; ShowFullMoney and
                // Reset set alpha back to 1.
                SetBtnAlpha(0);
                if (this.m_AniSaveMoney.gameObject.activeSelf == false)
                {
                    this.m_AniSaveMoney.gameObject.SetActive(true);
                }
                this.m_AniSaveMoney.Play("Coin");
            }
        }
        public void ShowFullMoney()
        {
            SetBtnAlpha(1f);
            this.m_AniSaveMoney.gameObject.SetActive(false);
            if (this.m_objMoneyFull.activeSelf == false)
            {
                this.m_objMoneyFull.SetActive(true);
            }
        }
        public void Reset()
        {
            SetBtnAlpha(1f);
            m_byPercent = 0;
            // Reverses ShowFullMoney: the coin animation object returns, the full marker hides,
            // and the percentage restarts at 0.
            this.m_AniSaveMoney.gameObject.SetActive(true);
            m_objMoneyFull.SetActive(false);
        }
        public void SetIconEnable(bool _bEnable)
        {
            m_btnPiggyBank.interactable = _bEnable;
        }
        /// <summary>
        /// 按下btton觸發事件。
        /// </summary>
        void onClickBtn()
        {
            CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_FUNCTION);
            // Stays disabled until PiggyBankView's close handler calls SetIconEnable(true), which
            // blocks repeated requests meanwhile.
            SetIconEnable(false);

            // In the game scene the dialog is not requested now; only a blackboard status is
            // recorded.
            if (DialogMgr._eCurrentScene == EExcutedScene.GAME)
            {
                setWaitGameEndOpenBuyStroe();
            }
            else
            {
                PiggyBankMgr._instance.Initial();
            }
        }
        /// <summary>
        /// 設定等待遊戲結束後開啟存錢筒。
        /// </summary>
        void setWaitGameEndOpenBuyStroe()
        {
            // The status is moved to WAITING only when it is not DISABLE.
            if (Public.RecordStatus.CBlackBoardMode.getObjectStatus(Public.RecordStatus.ERecordObject.WAIT_GAME_END_OPEN_PIGGY_BANK) != Public.RecordStatus.ERecordStatus.DISABLE)
            {
                // 初階設定為WAITING狀態。
                Public.RecordStatus.CBlackBoardMode.setObjectStatus(Public.RecordStatus.ERecordObject.WAIT_GAME_END_OPEN_PIGGY_BANK, Public.RecordStatus.ERecordStatus.WAITING);

            }
        }
        void SetBtnAlpha(float _fAlpha)
        {
            // Color is a struct, so it is copied, changed and assigned back.
            Color colorBtn = m_btnPiggyBank.image.color;
            colorBtn.a = _fAlpha;
            m_btnPiggyBank.image.color = colorBtn;
        }
    }
}
