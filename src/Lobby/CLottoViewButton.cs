/*
 * Manages the lottery screen's three buttons (spend ticket, spend diamond and skip animation) and
 * the ticket and diamond counters drawn by char generators. init sets their sprites, wires the
 * caller's click handlers and hides all three. onClickInit hides the spend buttons and marks a
 * draw as running. displayButton shows the ticket button, adds the diamond button only while
 * _bButtonStatus is false, and clears the mark. Each change of that mark enables or disables the
 * game toolbar's home button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Lobby
{
    public class CLottoViewButton : MonoBehaviour
    {
        [SerializeField]
        private Button m_btnSpendLottery = null;

        [SerializeField]
        private Image m_imgSpendLotteryLottotick = null;

        [SerializeField]
        private GameObject m_goCharGeneratorSpendLottery = null;

        private UITools.UICharGenerator m_chargeneratorSpendLotteryCount = null;

        [SerializeField]
        private Button m_btnSpendDiamond = null;

        [SerializeField]
        private Image m_imgSpendDiamondBdit = null;

        [SerializeField]
        private GameObject m_goCharGeneratorDiamondCount = null;

        private UITools.UICharGenerator m_chargeneratorDiamondCount = null;

        [SerializeField]
        private Button m_btnAnimationSkipped = null;


        /// <summary>
        /// True from onClickInit until displayButton; while it is true the home button is disabled.
        /// </summary>
        private bool m_bLottoInOperation = false;
        /// <summary>
        /// Set from outside; starts true, which keeps the diamond button hidden in displayButton.
        /// </summary>
        private bool m_bButtonStatus = true;

        public bool _bLottoInOperation
        {
            get
            {
                return this.m_bLottoInOperation;
            }
        }

        public bool _bButtonStatus
        {
            get
            {
                return m_bButtonStatus;
            }

            set
            {
                this.m_bButtonStatus = value;
            }
        }

        public void init(UnityAction onClickAnimationSkipped, UnityAction onClickSpendLottery, UnityAction onClickSpendDiamond)
        {
            SpriteState sprStateBtnAnimationSkipped = new SpriteState();
            sprStateBtnAnimationSkipped.highlightedSprite = CLottoViewMgr.getResource("lottery_button_skip_0") as Sprite;
            sprStateBtnAnimationSkipped.pressedSprite = CLottoViewMgr.getResource("lottery_button_skip_1") as Sprite;

            m_btnAnimationSkipped.spriteState = sprStateBtnAnimationSkipped;
            m_btnAnimationSkipped.image.sprite = sprStateBtnAnimationSkipped.highlightedSprite;
            m_btnAnimationSkipped.image.SetNativeSize();
            m_btnAnimationSkipped.onClick.AddListener(onClickAnimationSkipped);

        
            SpriteState sprStateBtnSpendLottery = new SpriteState();
            sprStateBtnSpendLottery.highlightedSprite = CLottoViewMgr.getResource("lottery_button_start_0") as Sprite;
            sprStateBtnSpendLottery.pressedSprite = CLottoViewMgr.getResource("lottery_button_start_1") as Sprite;
            sprStateBtnSpendLottery.disabledSprite = CLottoViewMgr.getResource("lottery_button_start_2") as Sprite;

            m_btnSpendLottery.spriteState = sprStateBtnSpendLottery;
            m_btnSpendLottery.image.sprite = sprStateBtnSpendLottery.highlightedSprite;
            m_btnSpendLottery.image.SetNativeSize();
            m_btnSpendLottery.onClick.AddListener(onClickSpendLottery);

            m_imgSpendLotteryLottotick.sprite = CLottoViewMgr.getResource("lottery_icon_ticket") as Sprite;

            m_chargeneratorSpendLotteryCount = m_goCharGeneratorSpendLottery.AddComponent(typeof(UITools.UICharGenerator)) as UITools.UICharGenerator;

            // The ticket counter's character list, used with the lottery_button_rnumber_ sprite
            // prefix.
            string[] charMatch = new string[] { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "44" };

            CLottoViewMgr.setUICharGenerator(m_chargeneratorSpendLotteryCount, "lottery_button_rnumber_", charMatch, string.Empty, UITools.UICharGenerator.EAlinmentType.Center, 10f, 2.0f);


            SpriteState sprStateBtnSpendDiamond = new SpriteState();
            sprStateBtnSpendDiamond.highlightedSprite = CLottoViewMgr.getResource("lottery_button_addball_0") as Sprite;
            sprStateBtnSpendDiamond.pressedSprite = CLottoViewMgr.getResource("lottery_button_addball_1") as Sprite;

            m_btnSpendDiamond.spriteState = sprStateBtnSpendDiamond;
            m_btnSpendDiamond.image.sprite = sprStateBtnSpendDiamond.highlightedSprite;
            m_btnSpendDiamond.image.SetNativeSize();
            m_btnSpendDiamond.onClick.AddListener(onClickSpendDiamond);

            m_imgSpendDiamondBdit.sprite = CLottoViewMgr.getResource("lottery_icon_diamonds") as Sprite;

            m_chargeneratorDiamondCount = m_goCharGeneratorDiamondCount.AddComponent(typeof(UITools.UICharGenerator)) as UITools.UICharGenerator;

            // The list includes "x" because setDiamond prepends "x" to the count.
            string[] charMatch2 = new string[] { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "x" };

            CLottoViewMgr.setUICharGenerator(m_chargeneratorDiamondCount, "lottery_button_bnumber_", charMatch2, string.Empty, UITools.UICharGenerator.EAlinmentType.Center, 10f, 2.0f);


            // All three buttons start hidden until displayButton or the skip setter shows them.
            this.setAnimationSkippedActive(false);
            this.setSpendDiamondActive(false);
            this.setSpendLotteryActive(false);
        }

        public void onClickInit()
        {
            this.setSpendDiamondActive(false);
            this.setSpendLotteryActive(false);

            this.m_bLottoInOperation = true;
            // The toolbar is updated right after the flag changes, so the home button follows the
            // draw state.
            this.setEnableExitGame();
        }

        public void displayButton()
        {
            this.setAnimationSkippedActive(false);
            this.setSpendLotteryActive(true);
            
            // The diamond button appears only when _bButtonStatus is false; otherwise it stays
            // hidden after onClickInit.
            if(! this._bButtonStatus)
            {
                this.setSpendDiamondActive(true);
            }
            
            this.m_bLottoInOperation = false;
            this.setEnableExitGame();
        }

        public Vector3 getDiamondPosition()
        {
            return m_btnSpendDiamond.transform.position;
        }

        public void setLotteryTicket(uint sLotteryTicket)
        {
            // The uint is cast to int before formatting, so in the default unchecked context
            // values above int.MaxValue wrap to negative.
            m_chargeneratorSpendLotteryCount.ShowWork(CStringConversionTool.convertThousandToComma((int)sLotteryTicket));
            // With zero tickets the button stays visible but cannot be pressed.
            m_btnSpendLottery.interactable = (0 != sLotteryTicket);
        }

        public void setDiamond(uint sDiamond)
        {
            // The "x" prefix is drawn from the "x" entry set up in init.
            m_chargeneratorDiamondCount.ShowWork("x" + CStringConversionTool.convertThousandToComma((int)sDiamond));
        }

        public void setAnimationSkippedActive(bool bActive)
        {
            m_btnAnimationSkipped.gameObject.SetActive(bActive);
        }

        public void setSpendDiamondActive(bool bActive)
        {
            m_btnSpendDiamond.gameObject.SetActive(bActive);
        }

        public void setSpendLotteryActive(bool bActive)
        {
            m_btnSpendLottery.gameObject.SetActive(bActive);
        }

        private void setEnableExitGame()
        {
            // If there is no toolbar, nothing changes.
            if(null != CGameMgr._instacne.UIMgr.m_gameToolbar)
            {
                // Home is enabled exactly when no draw is running.
                CGameMgr._instacne.UIMgr.m_gameToolbar.setBtnHomeEnable(! m_bLottoInOperation);
            }
        }
    }
}
