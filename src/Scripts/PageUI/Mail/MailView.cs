/*
 * Drives the mail dialog, which has three tabs: rewards, battle tickets and posts. Each tab is
 * backed by an IMailView scroll manager. Tab toggles and paging buttons raise events for an
 * outside controller, which answers by calling ShowView and setPage. Initial must run once to bind
 * the managers and listeners. ShowView either opens the dialog or refreshes the current tab,
 * depending on m_bOpen, which ShowDlg sets once the open animation ends.
 */
using DataDefine;
using UITools;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Mail
{
    public class MailView : CGenerallyDialogView
    {
        public delegate void ToggleChangeEvent(int _iToggleIndex);
        public delegate void CheckDataEvent();
        public delegate void GetReplyOver();

        public event ToggleChangeEvent m_OnToggleEvent;
        public event CheckDataEvent m_CheckDataAndShow;
        public event GetReplyOver m_OnGetReplyOver;
        [SerializeField]
        private Image m_imgTitle;
        [SerializeField]
        private Image m_imgLeftStar;
        [SerializeField]
        private Image m_imgRightStar;
        [SerializeField]
        private Button m_btnAllReceive;
        [SerializeField]
        private Button m_btnLastPage;
        [SerializeField]
        private Button m_btnNextPage;
        [SerializeField]
        private Text m_tMailCount;
        [SerializeField]
        private CMissionRewardsScrollMgr m_RewardMgr;
        [SerializeField]
        private CMailRequestScrollMgr m_TicketlMgr;
        [SerializeField]
        private CPostScrollMgr m_PostMgr;
        [SerializeField]
        private Toggle[] m_aryToggle;
        [SerializeField]
        private UITools.UIScrollOptimize[] m_aryScroll;
        [SerializeField]
        private CTip m_RewardTip;
        [SerializeField]
        private CTip m_RequestTip;
        [SerializeField]
        private CTip m_PostTip;

        /// <summary>
        /// Becomes true only after the open animation, so a first ShowView opens the dialog and
        /// later calls refresh the page in place.
        /// </summary>
        private bool m_bOpen;
        /// <summary>
        /// The current page, counted from 1. It is reset to 1 on every toggle change and clamped by
        /// setPage.
        /// </summary>
        private int m_iPageIndex = 1;
        private int m_iTotalPage = 1;
        /// <summary>
        /// The manager of the selected tab. ShowView sets it, and paging, all-receive and reply
        /// handling go through it.
        /// </summary>
        private IMailView m_IMailView;
        private int m_iToggleIndex;

        protected override void Start()
        {
            base.Start();
            // DoSomeThingsAfterClose is hooked to the dialog's before-close animation slot.
            _DlgInfo._unityActionAnimation_BeforeClose = DoSomeThingsAfterClose;
        }

        public void Initial()
        {
            // Looks up the three scroll managers by child path, replacing any Inspector
            // assignment.
            m_RewardMgr = transform.Find("GuiderFrame/RewardscrollPanel/contectItem").GetComponent<CMissionRewardsScrollMgr>();
            m_TicketlMgr = transform.Find("GuiderFrame/RequestscrollPanel/contectItem").GetComponent<CMailRequestScrollMgr>();
            m_PostMgr = transform.Find("GuiderFrame/PostscrollPanel/contectItem").GetComponent<CPostScrollMgr>();

            setTitlePos();
            //Toggle
            for (int i = 0; i < m_aryToggle.Length; i++)
            {
                 // Copies the loop variable so each listener reports its own toggle index instead
                 // of the final value of i.
                 int iIndex = i;
                m_aryToggle[i].onValueChanged.AddListener((b) => { onToggleValueChanged(b, iIndex); });
            }

            if (null != m_btnAllReceive)
                m_btnAllReceive.onClick.AddListener(OnAllReceive);
            if (null != m_btnLastPage)
                m_btnLastPage.onClick.AddListener(OnLastPageClick);
            if (null != m_btnNextPage)
                m_btnNextPage.onClick.AddListener(OnNextPageClick);

            // Switching the object on and straight back off lets Unity run Awake and OnEnable on
            // it and its children while leaving the dialog hidden.
            gameObject.SetActive(true);
            gameObject.SetActive(false);
            m_iPageIndex = 1;
        }

        private void onToggleValueChanged(bool bSelect, int _iToggleIndex)
        {
            // Resets the page for any toggle change, including a toggle turning off.
            m_iPageIndex = 1;
            if (bSelect)
            {
                // Raises the event only when a different tab becomes selected. m_iToggleIndex
                // starts at 0, so selecting tab 0 first raises nothing.
                if(m_iToggleIndex != _iToggleIndex)
                {
                    CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_PAG);
                    m_OnToggleEvent((int)_iToggleIndex);
                    m_iToggleIndex = _iToggleIndex;
                }
            }
        }

        public void setPage(int _iTotalPage)
        {
            // Clamps the page to the new total and refreshes the label and buttons. For page 3
            // with total 2, the page becomes 2, the label reads "2/2", next is disabled and
            // previous is enabled. With total 0 the label reads "0/0" and both buttons are
            // disabled.
            m_iTotalPage = _iTotalPage;
            if (m_iPageIndex > m_iTotalPage)
                m_iPageIndex = m_iTotalPage;
            m_tMailCount.text = m_iPageIndex + "/" + _iTotalPage;
            m_btnNextPage.interactable = m_iPageIndex < _iTotalPage;
            m_btnLastPage.interactable = m_iPageIndex > 1;
        }

        public void ShowView(int _iType)
        {
            // Values other than 0, 1 or 2 keep the previously selected manager. A null manager for
            // the chosen tab also keeps the previous one.
            switch(_iType)
            { 
                //獎勵
                case 0:
                    if (null != m_RewardMgr)
                        m_IMailView = m_RewardMgr;
                    break;
                //戰鬥禮券
                case 1:
                    if (null != m_TicketlMgr)
                        m_IMailView = m_TicketlMgr;
                    break;
                //信件
                case 2:
                    if (null != m_PostMgr)
                        m_IMailView = m_PostMgr;
                    break;
            }
            if (m_bOpen)
            {
                if (m_IMailView != null)
                {
                    m_IMailView.setRectEnable();
                    m_IMailView.Show(m_iPageIndex);
                }
                TurnOffUnUse();
                
            }
            else
            {
                gameObject.SetActive(true);
                if (m_IMailView != null)
                    m_IMailView.Open();
				// Removing ShowDlg before adding it keeps a single subscription, even when
				// ShowView opens the dialog repeatedly.
				_DlgInfo._unityActionAnimation_AfterOpen -= ShowDlg;
				_DlgInfo._unityActionAnimation_AfterOpen += ShowDlg;

                startShowDialog();
            }
        }

        public void openAllReceive(bool _bEnable)
        {
            m_btnAllReceive.interactable = _bEnable;
        }

        public void InitTip(bool _bReward, bool _bRequest, bool _bPost)
        {
            m_RewardTip.initTip(_bReward);
            m_RequestTip.initTip(_bRequest);
            m_PostTip.initTip(_bPost);
        }

        public void ShowTip(bool _bReward, bool _bRequest, bool _bPost)
        {
            m_RewardTip.setTipOn(_bReward);
            m_RequestTip.setTipOn(_bRequest);
            m_PostTip.setTipOn(_bPost);
        }

        public void OnGetReply()
        {
            // Passes OnGetReplyOver to the current manager, which then forwards completion to
            // m_OnGetReplyOver subscribers.
            m_IMailView.OnGetReply(OnGetReplyOver);
        }

        private void OnGetReplyOver()
        {
            if (null != m_OnGetReplyOver)
                m_OnGetReplyOver();
        }

        private void ShowDlg()
        {
            m_bOpen = true;
            TurnOffUnUse();
            if (m_IMailView != null)
                m_IMailView.setRectEnable();
        }

        private void TurnOffUnUse()
        {
            // Scroll i is shown only while toggle i is on. The length check covers a scroll array
            // shorter than the toggle array.
            for (int i = 0; i < m_aryToggle.Length; i++)
            {
                if (i < m_aryScroll.Length)
                    m_aryScroll[i].gameObject.SetActive(m_aryToggle[i].isOn);
            }
        }

        private void OnAllReceive()
        {
            CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
            m_IMailView.AllReceive(m_btnAllReceive.transform);
        }

        private void OnLastPageClick()
        {
            CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
            // setPage re-clamps the page and updates the buttons before the manager shows it. The
            // previous button is disabled on page 1, so the page doesn't go below 1 from this
            // button.
            m_iPageIndex--;
            setPage(m_iTotalPage);
            m_IMailView.Show(m_iPageIndex);
        }

        private void OnNextPageClick()
        {
            CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
            // Only increments here. The page label, buttons and data loading are left to the
            // m_CheckDataAndShow handler.
            m_iPageIndex++;
            m_CheckDataAndShow();
        }

        public void onClose()
        {
            // Clears the cached reward info on every packet in the reward, request and post lists
            // held by the player's mail data.
            for (int i = 0; i < CGameMgr._instacne._playerMgr.MailData.m_listRewardPacket.Count; i++)
            {
                CGameMgr._instacne._playerMgr.MailData.m_listRewardPacket[i].m_Info = null;

            }
            for (int i = 0; i < CGameMgr._instacne._playerMgr.MailData.m_listRequestPacket.Count; i++)
            {
                CGameMgr._instacne._playerMgr.MailData.m_listRequestPacket[i].m_Info = null;
            }
            for (int i = 0; i < CGameMgr._instacne._playerMgr.MailData.m_listPostPacket.Count; i++)
            {
                CGameMgr._instacne._playerMgr.MailData.m_listPostPacket[i].m_Info = null;
            }
        }

        private void setTitlePos()
        {
            // Puts each star beside the title at the title's native size. With title width 200 at
            // x = 0 and stars 40 wide, the left star goes to -120 and the right star to +120.
            m_imgTitle.SetNativeSize();
            int iWidth = (int)m_imgTitle.rectTransform.sizeDelta.x;

            Vector3 vecPos = m_imgTitle.rectTransform.localPosition;
            vecPos.x -= iWidth * 0.5f;
            vecPos.x -= m_imgLeftStar.rectTransform.sizeDelta.x * 0.5f;
            m_imgLeftStar.rectTransform.localPosition = vecPos;

            vecPos = m_imgTitle.rectTransform.localPosition;
            vecPos.x += iWidth * 0.5f;
            vecPos.x += m_imgRightStar.rectTransform.sizeDelta.x * 0.5f;
            m_imgRightStar.rectTransform.localPosition = vecPos;
        }

        public override void close()
        {
            onClose();
        }

        private void DoSomeThingsAfterClose()
        {
            CMailMgr._instance.Close();
        }
    }
}
