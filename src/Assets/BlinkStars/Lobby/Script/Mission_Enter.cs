/*
 * Drives the mission entry dialog: Init positions the window, moves the level logo into it and
 * picks the normal or special layout, then fills stars, buttons, progress bar, mission text and
 * countdown from a LobbyMessagePackage. Update ticks the countdown down once per elapsed second
 * while bCountdown is set. As an AbstractDialog it is displayed through run(), which also opens
 * the ranking panel when the dialog is not centred; close() reverses that, unhooks the mission
 * icon callback added in NormalMission and hides the state objects. Play closes the parent
 * canvas's current dialog and sends ENTER_GAME.
 */
using UnityEngine;
using Loading;
using Http;
using Engine.Event;
using UIMessage;
using UnityEngine.UI;
using UITools;

namespace LobbyMap
{
	public class Mission_Enter : AbstractDialog 
	{
		public UnityEngine.UI.Image[] m_Stars = new UnityEngine.UI.Image[3];
		public Mission_Logo scriptLogo;

		/// <summary>
		/// Set by Init to the opposite of bCenter; run and close both read it, so the ranking panel
		/// is opened and closed in pairs as long as it does not change between them.
		/// </summary>
		private bool m_bOpenRankDlg = true;
		public UnityEngine.UI.Button[] Btns_Page1 = new UnityEngine.UI.Button[2];
		public UnityEngine.UI.Text goContent;
		public UITools.UIModifiedCharGenerator m_txtProgress;
		public UITools.UIModifiedCharGenerator m_txtTimer;
		public UnityEngine.UI.Image m_ProgressBar;
		public GameObject goAllStars;
		public GameObject goComplete;
		public GameObject goSpecial;
		public GameObject goTimer;

		/// <summary>
		/// Countdown state: the flag enables ticking in Update, the two ints hold the remaining
		/// time, and fTime accumulates frame time toward the next second.
		/// </summary>
		private bool bCountdown;
		private int missionTime_Minute;
		private int missionTime_Sec;
		private float fTime;

		/// <summary>
		/// Horizontal window position used when the dialog is not centred.
		/// </summary>
		private float m_OffsetXPos = 128f;

		private bool m_bNormalGame;
		private LobbyMessagePackage m_currentMsg;

		[SerializeField] private CLobbyMissionCanvas m_scriptParent;
		[SerializeField] private RectTransform m_RectTransform;
		[SerializeField] public GameObject m_goDlgWindow;
		[SerializeField] private Transform m_DlgWindow;

		[SerializeField] private UnityEngine.UI.Image m_MissionIcon;

		private CLobbyMissionCanvas _scriptParent
		{
			get
			{
				if (null == m_scriptParent)
				{
					m_scriptParent = CLobbyMissionCanvas._Instance;
				}
				return m_scriptParent;
			}
		}

		private RectTransform _RectTransform
		{
			get
			{
				if (null == m_RectTransform)
				{
					m_RectTransform = gameObject.GetComponent<RectTransform>();
				}
				return m_RectTransform;
			}
		}

		void Awake()
		{
			// Supplies the bundle prefab name and dialog object that the AbstractDialog base works
			// with.
			_sBundlePrefabName = "enter";
			_goDialog = gameObject;
		}

		// Update is called once per frame
		void Update () 
		{
			if (bCountdown)
			{
				// Example: at 01:00, once more than a second has passed the seconds drop to -1, so
				// the minute becomes 0 and seconds 59, shown as "00:59"; at 00:00 the minute goes
				// negative, ticking stops and both clamp to zero.
				fTime += Time.deltaTime;
				if (fTime > 1)
				{
					missionTime_Sec--;
					// Subtracting one second keeps the leftover fraction instead of resetting, so
					// time spent in long frames is carried into the next tick.
					fTime -= 1;
					if (missionTime_Sec < 0)
					{
						missionTime_Minute--;
						if (missionTime_Minute < 0)
						{
							bCountdown = false;
							missionTime_Minute = 0;
							missionTime_Sec = 0;
						}
						else
						{
							missionTime_Sec = 59;
						}
					}
					m_txtTimer.ShowWords(string.Format("{0:00}:{1:00}",  missionTime_Minute, missionTime_Sec));
				}
			}
		}

		public void Play()
		{
			UILoading.Show();

			CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
			_scriptParent.Close(false);
			_scriptParent._LobbyMapMessageCenter.SendLobbyMapMessage(eCommandType.ENTER_GAME, "");
		}

		public void Init(bool bSpecialGame, LobbyMessagePackage msg, bool bCenter)
		{
			Vector3 dialogPos = m_DlgWindow.localPosition;

			m_bNormalGame = (bSpecialGame == false);
			
			if (bCenter)
			{
				dialogPos.x = 0;
			}
			else
			{
				dialogPos.x = m_OffsetXPos;
			}

			// Change position DlgWindow
			m_DlgWindow.localPosition = dialogPos;

			m_currentMsg = msg;

			Transform currentLogo = scriptLogo.gameObject.transform;
			currentLogo.SetParent(m_DlgWindow);
			currentLogo.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
			scriptLogo.gameObject.SetActive(true);
			
			// A centred dialog does not open the ranking panel.
			m_bOpenRankDlg = bCenter ? false : true;
			scriptLogo.Init((int)msg.m_iLevelIndex, m_goDlgWindow, false);
			
			SwitchNormalOrSpecialGameInterface (msg, m_bNormalGame);
		}

		private void SwitchNormalOrSpecialGameInterface(LobbyMessagePackage msg,  bool bNormalGame)
		{
			if (goAllStars != null)
			{
				if (bNormalGame == true)
				{
					goAllStars.SetActive(true);
					goSpecial.SetActive(false);
				}
				else
				{
					goAllStars.SetActive(false);
					goSpecial.SetActive(true);
				}
			}
			
			// Three stars select the completed layout for both normal and special levels.
			if (msg.m_iNumStars == 3)
			{
				CompleteAllMissions(bNormalGame);
			}
			else
			{
				NormalMission(bNormalGame, msg);
			}
		}
		
		private void CompleteAllMissions(bool bNomralGame)
		{
			SetStars(3);
			m_MissionIcon.enabled = false;
			goContent.text = "";
			if (bNomralGame == false)
			{
				// In the completed layout the first button stays usable only for a normal game,
				// and the second is always disabled.
				Btns_Page1[0].interactable = false;
			}
			else
			{
				Btns_Page1[0].interactable = true;
			}
			Btns_Page1[1].interactable = false;
			m_txtProgress.ShowWords(string.Empty);
			m_ProgressBar.fillAmount = 0.0f;
			if (goComplete != null)
			{
				goComplete.SetActive(true);
			}
		}
		
		private void NormalMission(bool bNormalGame, LobbyMessagePackage msg)
		{
			
			int stars = msg.m_iNumStars;
			int iIndex = (int)msg.m_iLevelIndex;
			if (goComplete != null)
			{
				goComplete.SetActive(false);
			}

			// The icon arrives later through delegateSetMissionIcon once LoadMissionIcon finishes;
			// close() removes this delegate again.
			CMissonIconLoadMgr.getInstance().AddDelegateMissionIconData(delegateSetMissionIcon);
			SetBtnAndStarsStatus(bNormalGame, stars, msg.m_iNumTargetTickets);
			ShowGameProgressRate(msg);
			LobbyMap.MapInfoMgr._Instance.LoadMissionIcon(iIndex);
			goContent.text = LobbyMap.MapInfoMgr._Instance.GetMissionText(iIndex);
			ShowTimerInfo(msg);
		}

		private void ShowGameProgressRate(LobbyMessagePackage msg)
		{
			m_txtProgress.ShowWords(string.Format("{0:N0}/{1:N0}", msg.m_iCurrnetWork, msg.m_iTargetWork));
			// Example: 250 of 1000 work gives "250/1,000" under the running culture and a fill of
			// 0.25.
			m_ProgressBar.fillAmount = ((float)msg.m_iCurrnetWork / (float)msg.m_iTargetWork);
		}

		private void ShowTimerInfo(LobbyMessagePackage msg)
		{
			// A total of -1 means the level has no timer. A current value of -1 marks the first
			// entry, so the full time is shown without ticking; 125 seconds shows as "02:05".
			if (msg.m_iTotalCountdown != -1)
			{
				int iTime = 0; 
				
				if (msg.m_iCurrentCountdown == -1)
				{ // 代表第一次進入該關卡
					iTime = msg.m_iTotalCountdown;
					bCountdown = false;
				}
				else
				{
					iTime = msg.m_iCurrentCountdown;
					bCountdown = true;
				}
				missionTime_Minute = iTime / 60;
				missionTime_Sec = (iTime % 60);
				goTimer.SetActive(true);
				m_txtTimer.ShowWords(string.Format("{0:00}:{1:00}",  missionTime_Minute, missionTime_Sec));
				fTime = 0;
			}
			else
			{
				goTimer.SetActive(false);
				bCountdown = false;
			}
		}

		public void delegateSetMissionIcon(Sprite _sprite, int _GameNum, byte _byteIconNum)
		{
			m_MissionIcon.enabled = true;
			m_MissionIcon.sprite = _sprite;
		}
		
		/// <summary>
		/// Passing 1 as the ticket target makes a normal game disable the first button and enable
		/// the second.
		/// </summary>
		public void SetEnoughTicket()
		{
			SetBtnAndStarsStatus(m_bNormalGame, m_currentMsg.m_iNumStars, 1);

		}

		/// <summary>
		/// Stars are shown only for normal games. Normal with a ticket target of 1: first button
		/// off, second on; any other target: all on. Special: first on, second off.
		/// </summary>
		private void SetBtnAndStarsStatus(bool bNormalGame, int stars, int iNumTargetTickets)
		{
			if (bNormalGame == true)
			{
				SetStars(stars);
				if (iNumTargetTickets == 1)
				{
					Btns_Page1[0].interactable = (false);
					Btns_Page1[1].interactable = (true);
				}
				else
				{
					for (int i = 0; i < Btns_Page1.Length; i++)
					{
						Btns_Page1[i].interactable = true;
					}

				}
			}
			else
			{
				Btns_Page1[0].interactable = (true);
				Btns_Page1[1].interactable = (false);
			}
		}

		/// <summary>
		/// Enables the first iStars images and disables the rest; 2 shows two of the three stars.
		/// </summary>
		private void SetStars(int iStars)
		{
			for (int i = 0; i < m_Stars.Length; i++)
			{
				if (i < iStars)
				{
					m_Stars[i].enabled = true;
				}
				else
				{
					m_Stars[i].enabled = false;
				}
			}
		}
		#region IDialog
		public override void load()
		{
		}
		
		public override void run()
		{
			// show this dialog
			base.gameObject.SetActive(true);
			
			// cancel loading
			UILoading.Cancel();

			if (m_bOpenRankDlg)
			{
				_scriptParent.m_scriptMissionRanking.OpenDlg(_ePriority, _iLayer + 1);
			}
			// _tfDialog is assigned before DialogMgr.ShowDlg receives this dialog.
			_tfDialog = m_DlgWindow;
			DialogMgr.ShowDlg(this);
		}
		
		public override void close()
		{
			scriptLogo.gameObject.SetActive(false);
			m_MissionIcon.enabled = false;
			_bOpened = false;
			
			if (m_bOpenRankDlg)
			{
				_scriptParent.m_scriptMissionRanking.CloseDlg();
			}

			// CloseBG clears the parent's mission-dialog-open flag once this dialog is hidden.
			base.gameObject.SetActive(false);
			_scriptParent.CloseBG();
			
			CMissonIconLoadMgr.getInstance().removeDelegateMissionIconData(delegateSetMissionIcon);
			HideMissionObject();
		}

		public void HideMissionObject()
		{
			goTimer.SetActive(false);
			goComplete.SetActive(false);
			goAllStars.SetActive(false);
			goSpecial.SetActive(false);
			m_MissionIcon.enabled = false;
		}

		/// <summary>
		/// Immediate destruction is handled as an ordinary close.
		/// </summary>
		public override void destroyImmediate()
		{
			close();
		}
		
		public override bool canBeForcedOff()
		{
			return true;
		}
		#endregion
	}
}
