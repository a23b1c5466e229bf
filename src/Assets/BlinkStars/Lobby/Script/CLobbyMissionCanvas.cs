/*
 * Coordinates the lobby's mission dialogs: an enter dialog, a skip dialog, normal and special
 * unlock dialogs, a friends list and a ranking panel. A static instance set in Awake and cleared
 * in OnDestroy lets other scripts reach the canvas. InitMissionContent and the Show methods store
 * the incoming LobbyMessagePackage, derive the diamond and ticket costs, initialise the matching
 * dialog and record it in _CurrentDlg, and the Show methods also pass it to DialogMgr.Register.
 * Button handlers later close the recorded dialog and send a command through
 * LobbyMapMessageCenter, with the skip flow branching into a friends path or a diamond path
 * confirmed through UIMsgBox.
 */
using UnityEngine;
using Loading;
using Engine.Event;
using Http;
using UIMessage;
using UIFadeEffect;
using Friend;
using Talk;
using UITools;

namespace LobbyMap
{
	public class CLobbyMissionCanvas : MonoBehaviour
	{
		/// <summary>
		/// Holds the instance assigned in Awake; it is null before Awake runs and again after
		/// OnDestroy.
		/// </summary>
		private static CLobbyMissionCanvas m_CLobbyMissionCanvas = null;
		
		public GameObject goLogo;
		public UnityEngine.UI.Image imgLogo;
		public UITools.UIModifiedCharGenerator m_scriptLevel;

		public Mission_Enter m_scriptEnterDlg;
		public Mission_Skip m_scriptSkipDlg;
		public Mission_UnlockNormal m_scriptUnlockNormal;
		public Mission_UnlockSpecial m_scriptUnlockSpecial;
		public Mission_FriendsListDlg m_scriptFriendsList;
		public LobbyMessagePackage m_LobbyMessage;
		public GameObject[] Dlg = new GameObject[4];
		public Mission_Ranking m_scriptMissionRanking;
		
		/// <summary>
		/// Level index of the message last given to InitMissionContent; CloseEnterGameDlg compares
		/// against it.
		/// </summary>
		private int m_iLevel;
		/// <summary>
		/// Costs shown on the dialogs; both are zero when SetupDiamondAndTicket decides no badge is
		/// needed.
		/// </summary>
		private int m_iDiamonds;
		private int m_iNumTargetTicket;
		
		private Lobby.Lobby m_Lobby;
		
		/// <summary>
		/// Chooses between the UNLOCK_ and FORCED_UNLOCK_ commands in the pass handlers;
		/// InitMissionContent and both ShowUnlockDlg overloads overwrite it.
		/// </summary>
		public bool m_bSpecialGame;

		private MapInfoMgr m_MapInfoMgr = null;
		private LobbyMapMessageCenter m_LobbyMapMessageCenter = null;

		/// <summary>
		/// Cleared by CloseBG, which the enter dialog's close() calls and the friends-path cancel
		/// reaches.
		/// </summary>
		private bool m_bMissionDialogOpen = false;
		
		#region Get/Set
		public static CLobbyMissionCanvas _Instance
		{
			get
			{
				return m_CLobbyMissionCanvas;
			}
		}
		public Lobby.Lobby _Lobby
		{
			get
			{
				if (m_Lobby == null)
				{
					m_Lobby = Lobby.Lobby.m_lobby;
				}
				return m_Lobby;
			}
		}
		public LobbyMapMessageCenter _LobbyMapMessageCenter
		{
			get
			{
				if (m_LobbyMapMessageCenter == null)
				{
					m_LobbyMapMessageCenter = LobbyMapMessageCenter._Instance;
				}
				return m_LobbyMapMessageCenter;
			}
		}

		public int _iDiamonds
		{
			get
			{
				return m_iDiamonds;
			}
		}
		
		public int _iNumTargetTicket
		{
			get
			{
				return m_iNumTargetTicket;
			}
		}

		public MapInfoMgr _MapInfoMgr
		{
			get
			{
				if (m_MapInfoMgr == null)
				{
					m_MapInfoMgr = LobbyMap.MapInfoMgr._Instance;
				}
				return m_MapInfoMgr;
			}
		}

		public bool _bMissionDialogOpen
		{
			get
			{
				return m_bMissionDialogOpen;
			}

			set
			{
				m_bMissionDialogOpen = value;
			}
		}
		#endregion

		void Awake()
		{
			m_CLobbyMissionCanvas = this;
		}

		/// <summary>
		/// m_bSpecialGame must be assigned before SetupDiamondAndTicket, which reads it. This only
		/// prepares the enter dialog; ShowMissionDialog registers it afterwards.
		/// </summary>
		public void InitMissionContent(ELevelType eLevelType, LobbyMessagePackage msg, bool bCenter)
		{
			m_iLevel = (int)msg.m_iLevelIndex;

			m_bSpecialGame = (ELevelType.SPECIAL == eLevelType);

			SetupDiamondAndTicket(msg);
			m_LobbyMessage = msg;
			m_scriptEnterDlg.Init(m_bSpecialGame, msg, bCenter);
			_CurrentDlg = m_scriptEnterDlg;
		}

		private void SetupDiamondAndTicket(LobbyMessagePackage msg)
		{
			// Example: a normal level with 3 stars or a special level with 1 star gets zero costs;
			// a normal level with 2 stars takes the diamond and ticket counts from the message.
			if ((3 == msg.m_iNumStars) || (m_bSpecialGame == true && 1 <= msg.m_iNumStars))
			{			// 在這種情況下，按鈕上不需要標誌(寶石或票券)
				m_iDiamonds = 0;
				m_iNumTargetTicket = 0; 
			}
			else
			{
				m_iDiamonds = (int)msg.m_iNumDiamonds;
				m_iNumTargetTicket = msg.m_iNumTargetTickets;
			}
		}
		
		/// <summary>
		/// Returns true only when the stored message is for the given level and DialogMgr reports
		/// the enter dialog as appearing; with no message stored it is false.
		/// </summary>
		public bool IsAppearingEnterGameRoom(int ilevelIndex)
		{
			bool bRet = false;
			if (m_LobbyMessage != null && m_LobbyMessage.m_iLevelIndex == ilevelIndex)
			{
				bRet = DialogMgr.IsAppearing(m_scriptEnterDlg);
			}
			return bRet;
		}

		public void SetEnoughTicket()
		{
			m_scriptEnterDlg.SetEnoughTicket();
		}

		public void ShowMissionDialog()
		{
			DialogMgr.Register(m_scriptEnterDlg);
		}

		public void ShowUnlockDlg(int iLevel, string msg)
		{
			m_bSpecialGame = false;

			m_scriptUnlockNormal.Init(iLevel, msg);
			_CurrentDlg = m_scriptUnlockNormal;
			DialogMgr.Register(_CurrentDlg);
		}

		/// <summary>
		/// A null message zeroes both costs, but the null is still stored and passed on to the
		/// special unlock dialog's Init.
		/// </summary>
		public void ShowUnlockDlg(int iLevel, string msg1, bool bUse, int currentStars, LobbyMessagePackage msg)
		{
			m_bSpecialGame = true;
			if (null == msg)
			{
				m_iDiamonds = 0;
				m_iNumTargetTicket = 0;
			}
			else
			{
				m_iDiamonds = (int)msg.m_iNumDiamonds;
				m_iNumTargetTicket = msg.m_iNumTargetTickets;
			}
			m_LobbyMessage = msg;
			m_scriptUnlockSpecial.Init(iLevel, msg1, bUse, currentStars, msg);
			_CurrentDlg = m_scriptUnlockSpecial;
			DialogMgr.Register(_CurrentDlg);
		}
		
		/// <summary>
		/// Deactivates each dialog directly instead of going through DialogMgr, and re-parents the
		/// logo under this canvas before hiding the canvas itself.
		/// </summary>
		public void CloseDlgs()
		{
			goLogo.SetActive(false);
			goLogo.transform.SetParent(this.gameObject.transform);
			m_scriptEnterDlg.gameObject.SetActive(false);
			m_scriptSkipDlg.gameObject.SetActive(false);
			m_scriptUnlockNormal.gameObject.SetActive(false);
			m_scriptUnlockSpecial.gameObject.SetActive(false);
			m_scriptFriendsList.gameObject.SetActive(false);
			m_scriptMissionRanking.gameObject.SetActive(false);
			gameObject.SetActive(false);
		}

		/// <summary>
		/// The close sound plays only when a dialog is given.
		/// </summary>
		public void Close(IDialog Dlg)
		{
			if (Dlg != null)
			{
				CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLOSE_BUTTON);
				bool bOk = DialogMgr.CloseDialog(Dlg);	
			}
		}

		/// <summary>
		/// Closes whichever dialog _CurrentDlg points to at the time of the call.
		/// </summary>
		public void Close(bool bPlaySound)
		{
			if (bPlaySound)
			{
				CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLOSE_BUTTON);
			}
			bool bOk =  DialogMgr.CloseDialog(_CurrentDlg);
		}
	
		public void CloseBG()
		{
			m_bMissionDialogOpen = false;
		}
		
		public void SkipBtn()
		{
			CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
			
			UILoading.ShowSimple();
			_LobbyMapMessageCenter.SendLobbyMapMessage(eCommandType.QUERY_SKIP_MESSAGE, "");
		}
		
		public void ShowSkipDlg(LobbyMessagePackage msg)
		{
			if (gameObject.activeSelf == false)
			{
				gameObject.SetActive(true);
			}
			if (null == msg)
			{
				m_iDiamonds = 0;
				m_iNumTargetTicket = 0;
			}
			else
			{
				m_iDiamonds = (int)msg.m_iNumDiamonds;
				m_iNumTargetTicket = msg.m_iNumTargetTickets;
			}
			m_LobbyMessage = msg;
			m_scriptSkipDlg.Show(msg);
			_CurrentDlg = m_scriptSkipDlg;
			DialogMgr.Register(_CurrentDlg);
		}

		/// <summary>
		/// The dialog most recently initialised or registered here; Close(bool), FriendListBtn and
		/// Cancel_PassByDiamond act on it.
		/// </summary>
		IDialog _CurrentDlg = null;
		/// <summary>
		/// Repoints _CurrentDlg to the enter dialog before closing, so nothing is closed unless the
		/// level matches m_iLevel.
		/// </summary>
		public void CloseEnterGameDlg(int ilevelIndex)
		{
			if (m_iLevel == ilevelIndex)
			{
				_CurrentDlg = m_scriptEnterDlg;
				Close(false);
			}
		}

		public void ShowSkipDlg()
		{
			CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
			// The previous dialog is captured first because ShowSkipDlg(msg) overwrites
			// _CurrentDlg; closing afterwards therefore closes the old dialog, not the skip
			// dialog.
			IDialog CurDlg = _CurrentDlg;
			ShowSkipDlg(m_LobbyMessage);
			bool bOk = DialogMgr.CloseDialog(CurDlg);
		}
		
		void OnDestroy()
		{
			m_CLobbyMissionCanvas = null;
		}

		/// <summary>
		/// Expects m_LobbyMessage to be set. Example: with 3 tickets against a target of 2 a
		/// confirmation box asks to pass by friends; with 1 ticket the friends list opens, told the
		/// target count.
		/// </summary>
		public void FriendListBtn()
		{
			bool bOk = DialogMgr.CloseDialog(_CurrentDlg);

			MissionDlg_LockScreen();
			CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
			if (m_LobbyMessage.m_iNumTickets >= m_iNumTargetTicket)
			{
				UIMsgBox.Show(CMessageLibrary.GetSystemMsg(1209),
				              "",
				              Sure_PassByFriends,
				              Cancel_PassByFriends,
				              UIMsgBox.EMsgBoxType.MsgBoxType_OkCancel,
				              UIMsgBox.EButtonSprite.OK,
				              UIMsgBox.EButtonSprite.CANCEL,
				              "",
				              "",
				              EPriority.NONE); 
			}
			else
			{
				_CurrentDlg = m_scriptFriendsList;
				m_scriptFriendsList._iNumOfTotalTickets = _iNumTargetTicket;
				DialogMgr.Register(_CurrentDlg);
			}
		}

		void MissionDlg_LockScreen()
		{
			UILoading.ShowSimple();
			DialogMgr.ScreenLock();
		}

		/// <summary>
		/// Locks both the pass process and the dialog screen before sending, then picks the special
		/// or forced friends command from m_bSpecialGame.
		/// </summary>
		protected void Sure_PassByFriends()
		{
			LobbyMap.ProcessOfPassOneLevel._Instance.ScreenLock();
			MissionDlg_LockScreen();

			if (m_bSpecialGame == true)
			{
				_LobbyMapMessageCenter.SendLobbyMapMessage(eCommandType.UNLOCK_GAME_UNIT_BY_FRIENDS, "");
			}
			else
			{
				_LobbyMapMessageCenter.SendLobbyMapMessage(eCommandType.FORCED_UNLOCK_GAME_UNIT_BY_FRIENDS, "");
			}
		}
		
		protected void Cancel_PassByFriends()
		{
			CloseBG();
		}
		
		/// <summary>
		/// Example: a cost of 50 with 80 game points sends the diamond unlock command; a cost of 90
		/// shows system message 30 in an OK-only box with no callbacks.
		/// </summary>
		protected void Sure_PassByDiamond()
		{
			if (_iDiamonds <= CGameMgr._instacne._playerMgr._iGamePoint)
			{
				LobbyMap.ProcessOfPassOneLevel._Instance.ScreenLock();
				if (m_bSpecialGame == true)
				{
					_LobbyMapMessageCenter.SendLobbyMapMessage(eCommandType.UNLOCK_GAME_UNIT_BY_DIAMONDS, "");
				}
				else
				{
					_LobbyMapMessageCenter.SendLobbyMapMessage(eCommandType.FORCED_UNLOCK_GAME_UNIT_BY_DIAMONDS, "");
				}
			}
			else
			{
				 UIMsgBox.Show(CMessageLibrary.GetSystemMsg(30),
				              "",
				              null,
				              null,
				              UIMsgBox.EMsgBoxType.MsgBoxType_Ok,
				              UIMsgBox.EButtonSprite.OK,
				              UIMsgBox.EButtonSprite.CANCEL,
				              "",
				              "",
				              EPriority.NONE);
			}
		}

		/// <summary>
		/// Closes the current dialog first, then inserts the diamond cost as argument 0 of system
		/// message 1001 for the confirmation box.
		/// </summary>
		public void OpenSkipByDiamodsDlg()
		{
			IDialog CurDlg = _CurrentDlg;
			bool bOk = DialogMgr.CloseDialog(CurDlg);

			string Diamond = CMessageLibrary.GetSystemMsg(1001);
			Diamond = System.String.Format(Diamond, _iDiamonds);
			UIMsgBox.Show(Diamond,
			              "",
			              Sure_PassByDiamond,
			              Cancel_PassByDiamond,
			              UIMsgBox.EMsgBoxType.MsgBoxType_OkCancel,
			              UIMsgBox.EButtonSprite.OK,
			              UIMsgBox.EButtonSprite.CANCEL,
			              "",
			              "",
			              EPriority.NORMAL,
			              EExcutedScene.All,
			              false); 
		}

		protected void Cancel_PassByDiamond()
		{
			DialogMgr.CloseDialog(_CurrentDlg);
		}
	}
}
