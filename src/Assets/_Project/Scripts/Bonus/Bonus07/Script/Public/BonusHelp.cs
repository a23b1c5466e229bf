/*
 * Shows and hides a bonus game's help panel with a short scale-and-move tween from the open
 * button's position, and tells an IBonusTimer on each open and close. Call init first to bind both
 * buttons and the do-not-show toggle, then openOnGameReady once the game is ready; it collects
 * every IBonusPause under the game object and may open the help automatically. That first
 * automatic opening neither pauses nor unpauses the game and fires the ready callback as it
 * closes, while later openings pause the collected animations and resume them when the close tween
 * ends.
 */
namespace Public
{
	using Public;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;
	using DG.Tweening;
    using UnityEngine.Events;

	public class BonusHelp : MonoBehaviour
	{
		private Button m_btnHelpOpen;

		[SerializeField]
		private GameObject m_goBonusGameInstance = null;

		[SerializeField]
		private Canvas m_canvsHelp = null;

		[SerializeField]
		private RectTransform m_rtfGameHelp = null;

		[SerializeField]
		private Toggle m_togDoNotShowAgain = null;

		/// <summary>
		/// Tween for the current open or close animation, kept so OnDestroy can kill it.
		/// </summary>
		private Sequence m_seqHelpAni;

		private IBonusTimer m_bonusTimer;

        private bool m_bHelpON = false;
		public bool bHelpON {
			get {
                return m_bHelpON;
            }
        }

        [SerializeField]
		private Button m_btnHelpClose = null;
		// 開始動藍時的位置
		private Vector3 m_v3StartPosition = Vector3.zero;

        /// <summary>
        /// Runs once when the first automatic help view is dismissed, or at once from
        /// openOnGameReady when help is not shown.
        /// </summary>
        private UnityAction m_uaFirstCloseCallBack = null;

		/// <summary>
		/// True only while the automatically opened help is up; it stops pausing on open and
		/// selects onFirstOut on close.
		/// </summary>
		private bool m_bFirstOpen = false;

		private List<Public.IBonusPause> m_listBonusPauseAni;

		void Start()
		{
			// 此時修正Sorting Orders(主要是為了Lobby的小遊戲入口)
			if (null != Lobby.Lobby.m_lobby)
			{
				m_canvsHelp.worldCamera = Lobby.Lobby.m_lobby.m_lobyCamera;
				// With a lobby present the help canvas renders through the lobby camera at sorting
				// order 11; otherwise it uses the main camera and keeps its own order.
				m_canvsHelp.sortingOrder = 11;
            }
            else
            {
                m_canvsHelp.worldCamera = Camera.main;
            }
        }


		public void init(Button _btnOpen, IBonusTimer _bonusTimer)
		{
            if (CSysSettingsMgr.LoadSettings() != null)
            {
                // The toggle is the inverse of the stored setting: bShowBonusHelp true leaves it
                // off, false turns it on; it is set before the listener is added, so this does not
                // write the setting back.
                m_togDoNotShowAgain.isOn = !CSysSettingsMgr.LoadSettings().bShowBonusHelp;
            }
            m_togDoNotShowAgain.onValueChanged.AddListener(onShowBonusHelpChenge);
            m_btnHelpOpen = _btnOpen;
			m_bonusTimer = _bonusTimer;
            // The open button's local position is the point the panel grows from and shrinks back
            // to.
            m_v3StartPosition = m_btnHelpOpen.transform.localPosition;
            m_btnHelpOpen.onClick.AddListener(switchHelpView);
			m_btnHelpClose.onClick.AddListener(switchHelpView);
            m_canvsHelp.enabled = false;
            m_bHelpON = false;
        }

        /// <summary>
        /// first open 
        /// </summary>
        public void openOnGameReady(UnityAction _uaFirstCloseCallBack)
        {
			// Must run before any later open, since pauseBonusGame and unPauseBonusGame walk the
			// list built here.
			this.findAllAniRef();
            m_uaFirstCloseCallBack = _uaFirstCloseCallBack;
            if (CSysSettingsMgr.LoadSettings() != null && CSysSettingsMgr.LoadSettings().bShowBonusHelp)
            {
                m_bFirstOpen = true;
                switchHelpView();
            }
            else{
                if (m_uaFirstCloseCallBack != null)
                {
                    m_bFirstOpen = false;
                    m_uaFirstCloseCallBack();
                }
            }
		}

        private void onShowBonusHelpChenge(bool _bIsOn)
        {
            if (CSysSettingsMgr.LoadSettings() != null)
            {
                // Ticking do-not-show stores bShowBonusHelp as false, and unticking stores true.
                CSysSettingsMgr.LoadSettings().bShowBonusHelp = !_bIsOn;
            }
        }

		void OnDestroy()
		{
			if (m_seqHelpAni != null)
			{
				m_seqHelpAni.Kill ();
			}
		}

        public void switchHelpView()
		{
			if (m_bHelpON)
			{
				CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
			}
			else
			{
				CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
			}
            this.showGameHelp(!m_bHelpON);
		}

		public void showGameHelp(bool _bTurnOn)
		{
			// Asking for the current state returns early, so a repeat call starts no tween and
			// does not notify the timer again.
			if (m_bHelpON == _bTurnOn)
			{
				return;
			}

			m_bHelpON = _bTurnOn;

			if (_bTurnOn)
			{
				// Opening starts at zero scale at the open button's position and reaches full
				// scale at the local origin in 0.1 s.
				m_rtfGameHelp.localScale = Vector3.zero;
				m_rtfGameHelp.localPosition = m_v3StartPosition;
				m_canvsHelp.enabled = true;
                m_seqHelpAni = DOTween.Sequence ();
                m_seqHelpAni.Append (m_rtfGameHelp.DOScale (1.0f, 0.1f)).Join (m_rtfGameHelp.DOLocalMove(Vector3.zero, 0.1f));
				m_bonusTimer.onHelpOpen ();
				if (m_bFirstOpen == false)
				{
					this.pauseBonusGame();
				}
			}
			else
			{
				m_rtfGameHelp.localScale = Vector3.one;
				m_rtfGameHelp.localPosition = Vector3.zero;
                m_seqHelpAni = DOTween.Sequence ();
                m_seqHelpAni.Append (m_rtfGameHelp.DOScale (0f, 0.1f).SetEase(Ease.OutQuart)).Join(m_rtfGameHelp.DOLocalMove(m_v3StartPosition, 0.1f));
				// On the first close the ready callback fires now, before the 0.1 s tween ends,
				// and completion only hides the canvas; every other close unpauses the game when
				// the tween completes.
				if (m_bFirstOpen == true && m_uaFirstCloseCallBack != null)
				{
					m_bFirstOpen = false;
					m_uaFirstCloseCallBack();
                    m_seqHelpAni.OnComplete(onFirstOut);

				}
				else
				{
                    m_seqHelpAni.OnComplete(onHelpViewOut);
                }
                m_bonusTimer.onHelpClose ();

			}
		}

        private void onFirstOut()
        {
            m_canvsHelp.enabled = false;
		}

        private void onHelpViewOut()
        {
            m_canvsHelp.enabled = false;
            unPauseBonusGame();
		}

		public void findAllAniRef()
		{
			m_listBonusPauseAni = new List<IBonusPause> ();

			// Rebuilds the list from components implementing IBonusPause on the game object and
			// its children; inactive children are not included by this overload.
			Component[] _aryTarget = m_goBonusGameInstance.GetComponentsInChildren (typeof(IBonusPause));

			for (int i = 0; i < _aryTarget.Length; ++i)
			{
				this.m_listBonusPauseAni.Add(_aryTarget[i] as IBonusPause);
			}
		}
		private void pauseBonusGame()
		{
			for (int i = 0; i < m_listBonusPauseAni.Count; ++i)
			{
				m_listBonusPauseAni[i].pauseAnimation();
			}
		}
		private void unPauseBonusGame()
		{
			for (int i = 0; i < m_listBonusPauseAni.Count; ++i)
			{
				m_listBonusPauseAni[i].unPauseAnimation();
			}
		}
	}
}
