/*
 * Slides a control RectTransform on its y axis between 0 and 474 each time the switch toggles. A
 * toggle flips m_bStatus, swaps the label sprite, reports the new state to the start callback and
 * starts a timed update. Each step of that update lerps the position; when the update ends, the
 * position snaps to the target. Any one-shot callback left by openSwitch then runs once, and the
 * end callback gets the state. Clicks are ignored while a move runs or until openSwitch(true) has
 * opened the gate.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Lobby
{
    public class CLottoViewAwardSwitcher : MonoBehaviour
    {
        private static float START_POSITION;
        private static float END_POSITION;

        [SerializeField]
        private RectTransform m_recttransformControlDevice = null;

        [SerializeField]
        private Button m_btnSwutch = null;

        [SerializeField]
        private Image m_imgBG = null;

        [SerializeField]
        private Image m_imgWord = null;

        private UnityAction m_unityactionSwicthCallback = null;

        public delegate void switchCallback(bool bUp);


        

        /// <summary>
        /// Toggled state: true after an odd number of toggles, with the device moving to y 474.
        /// </summary>
        private bool m_bStatus = false;
        /// <summary>
        /// A gate set by openSwitch; onClickSwutch returns early while it is false, so button
        /// clicks do nothing until openSwitch(true).
        /// </summary>
        private bool m_bOpenSwicth = false;

        private float m_fMinValue;
        private float m_fMaxValue;

        private static float DELAT_TIME_STATUS;

        private switchCallback m_onClickStartCallback = null;
        private switchCallback m_onClickEndCallback = null;


        /// <summary>
        /// Created in init, so runUpdate and onClickSwutch need init to have run first.
        /// </summary>
        private Utility.CDelatTimeUpdate m_updateStatus = null;

        public bool _bOpenSwicth
        {
            get
            {
                return this.m_bOpenSwicth;
            }
        }

        public void init(switchCallback switchStartCallback, switchCallback switchEndCallback)
        {
            m_onClickStartCallback  = switchStartCallback;
            m_onClickEndCallback    = switchEndCallback;

            m_imgBG.sprite      = CLottoViewMgr.getResource("lottery_prizes_bg") as Sprite;
            m_imgWord.sprite    = CLottoViewMgr.getResource("lottery_button_prizeoff_0") as Sprite;
            m_imgWord.SetNativeSize();
            SpriteState sprStateBtn = new SpriteState();
            sprStateBtn.highlightedSprite   = CLottoViewMgr.getResource("lottery_button_prize_0") as Sprite;
            sprStateBtn.pressedSprite       = CLottoViewMgr.getResource("lottery_button_prize_1") as Sprite;
            sprStateBtn.disabledSprite      = CLottoViewMgr.getResource("lottery_button_prize_1") as Sprite;

            m_btnSwutch.spriteState     = sprStateBtn;
            m_btnSwutch.image.sprite    = sprStateBtn.highlightedSprite;
            m_btnSwutch.onClick.AddListener(onClickSwutch);

            // The button stays disabled until setSwitchInteractable(true).
            m_btnSwutch.interactable = false;

            m_updateStatus = new Utility.CDelatTimeUpdate(0.2f, runUpdateStatus, runUpdateStatusEnd, true, false);
        }

        public void setSwitchInteractable(bool bInteractable)
        {
            this.m_btnSwutch.interactable = bInteractable;
        }

        public void openSwitch(bool bOpenSwicth, UnityAction unityactionCallback)
        {
            this.m_bOpenSwicth = bOpenSwicth;

            // openSwitch(false) only closes the gate; the callback is neither run nor stored.
            if(! this.m_bOpenSwicth)
            {
                return;
            }

            // If already toggled on, the callback runs at once. Otherwise the switch toggles on
            // and the callback waits for runUpdateStatusEnd. If a move is already running, the
            // toggle is skipped but the callback is still stored and fires when that move ends.
            if(m_bStatus)
            {
                if(null != unityactionCallback)
                {
                    unityactionCallback();
                }
            }
            else
            {
                this.onClickSwutch();

                this.m_unityactionSwicthCallback = unityactionCallback;
            }
        }

        public void runUpdate()
        {
            this.m_updateStatus.runUpdate();
        }
        
        private void runUpdateStatus(float fNowTime)
        {
            // Mathf.Lerp clamps fNowTime to 0..1, so a step value past 1 still gives the end
            // position.
            this.setStatusData(Mathf.Lerp(this.m_fMinValue, this.m_fMaxValue, fNowTime));
        }
        
        private void runUpdateStatusEnd()
        {
            // Snapping to the exact target means the last lerp step cannot leave the device short.
            this.setStatusData(this.m_fMaxValue);

            if(null != this.m_unityactionSwicthCallback)
            {
                this.m_unityactionSwicthCallback();

                // Cleared after the call so each openSwitch callback runs once.
                this.m_unityactionSwicthCallback = null;
            }

            if(null != this.m_onClickEndCallback)
            {
                this.m_onClickEndCallback(m_bStatus);
            }
        }

        private void setStatusData(float fValue)
        {
            // Only y comes from the value; x is always set to 0.
            this.m_recttransformControlDevice.anchoredPosition = new Vector2(0f, fValue);
        }

        private void onClickSwutch()
        {
            // Ignored mid-move so the status and the lerp bounds cannot change while the timed
            // update is using them.
            if(this.m_updateStatus._bRunStatus)
            {
                return;
            }

            if (false == this.m_bOpenSwicth)
            {
                return;
            }

            this.m_bStatus = ! this.m_bStatus;

            if(this.m_bStatus)
            {
                this.m_imgWord.sprite = CLottoViewMgr.getResource("lottery_button_prizeon_1") as Sprite;
                // Toggled on moves from 0 up to 474; toggled off moves from 474 back to 0.
                this.m_fMinValue = 0f;
                this.m_fMaxValue = 474f;
            }
            else
            {
                this.m_imgWord.sprite = CLottoViewMgr.getResource("lottery_button_prizeon_0") as Sprite;
                this.m_fMinValue = 474f;
                this.m_fMaxValue = 0f;
            }

            if (null != this.m_onClickStartCallback)
            {
                // The start callback fires before the timed update begins, so listeners can hide
                // things before the device moves.
                this.m_onClickStartCallback(this.m_bStatus);
            }
            
            this.m_imgWord.SetNativeSize();

            this.m_updateStatus.startUpdate();
        }
    }
}
