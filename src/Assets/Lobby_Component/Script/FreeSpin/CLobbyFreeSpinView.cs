/*
 * Runs the lobby free-spin dialog and keeps its single live instance in a static field, so static
 * calls can open, refresh or close it. Awake registers the instance, calls the manager's
 * revFreeSpinButtonPrefab, wires the play and re-spin buttons and draws the UI from
 * CLobbyFreeSpinMgr. refresh picks one of two layouts by the manager's mode: a play button with
 * the spin count when free spins are granted, or otherwise a re-spin button with the countdown and
 * diamond cost. Update redraws the countdown about once a second.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lobby.FreeSpin
{
	public class CLobbyFreeSpinView : MonoBehaviour 
	{
		[SerializeField]
		private Button m_btnPlay;
		[SerializeField]
		private Button m_btnReSpin;
		[SerializeField]
		private UITools.UIModifiedCharGenerator m_charCountdownSec;
		[SerializeField]
		private UITools.UIModifiedCharGenerator m_charReSpinDimand;
		[SerializeField]
		private UITools.UIModifiedCharGenerator m_charSpinCount;
		[SerializeField]
		private Image m_imgMissionLogo;
		[SerializeField]
		private Image m_imgContdownFrame;
		[SerializeField]
		private CGenerallyDialogView m_dialogView;

		private float m_fDeltaTime = 0.0f;
		private static CLobbyFreeSpinView m_freeSpinView = null;
		private void Awake()
		{
			m_freeSpinView = this;

			if (null == m_dialogView)
			{
				m_dialogView = GetComponent<CGenerallyDialogView>();
			}
			CLobbyFreeSpinMgr._instaince.revFreeSpinButtonPrefab();

			m_btnPlay.onClick.AddListener( onClickPlay );
			m_btnReSpin.onClick.AddListener( onClickReSpin);

			refreshUI();
		}
		private void Start()
		{
			m_dialogView.startShowDialog(null);
		}
		private void Update()
		{
			// Redraws only after more than one second has built up, then resets to zero, so the
			// leftover fraction is dropped and redraws come slightly over a second apart.
			if (m_fDeltaTime > 1.0f)
			{
				m_fDeltaTime = 0;
				m_charCountdownSec.ShowWords(CLobbyFreeSpinMgr._instaince.m_countdownSec.getSecToStrHMS());
			}
			m_fDeltaTime += Time.deltaTime;

		}


		private void OnDestroy()
		{
			// Clearing the static reference turns the static open, refresh and close calls into
			// their no-view paths.
			m_freeSpinView = null;
		}

		private void onClickPlay()
		{
			CLobbyFreeSpinMgr._instaince.sendEnterFreeSpinAsk();
		}

		private void onClickReSpin()
		{
			// Asks for a re-spin only when the player's game points cover the diamond cost.
			// Otherwise a message box offers the buy page on OK.
			if (CGameMgr._instacne._playerMgr._iGamePoint >= CLobbyFreeSpinMgr._instaince.m_byteReSpinDiamond)
			{
				CLobbyFreeSpinMgr._instaince.sendReSpinAsk();
			}
			else
			{
				UIMsgBox.Show( CMessageLibrary.GetSystemMsg(30), string.Empty, goBuyPage, null,
				              UIMsgBox.EMsgBoxType.MsgBoxType_Ok, UIMsgBox.EButtonSprite.OK, UIMsgBox.EButtonSprite.CANCEL,
				              string.Empty, string.Empty, EPriority.NONE,
				              EExcutedScene.All, true, false, string.Empty );
			}
		}
		private void goBuyPage()
		{ 
			DlgInfo dlgInfo = DialogViewSetUp.openLobbyBuy(EPriority.HIGH, null);
		}

		private void reset()
		{
			// Hides every mode-specific element so refresh can then show only those of the current
			// mode.
			m_btnPlay.gameObject.SetActive(false);
			m_btnReSpin.gameObject.SetActive(false);
			m_imgContdownFrame.gameObject.SetActive(false);


		}
		private void refresh()
		{
			reset();
			int iRoomId = CLobbyFreeSpinMgr._instaince.m_ushortGameNo;
			m_imgMissionLogo.sprite = LobbyMap.MapInfoMgr._Instance.GetGameLogoSpriteByRoomIndex(iRoomId);

			if (CLobbyFreeSpinMgr._instaince._eType == CLobbyFreeSpinMgr.E_FREE_SPIN_MODE.GET_FREE_SPIN)
			{
				setFreeSpin();
			}
			else
			{
				setWaitFreeSpin();
			}
		}
		private void setFreeSpin()
		{
			m_btnPlay.gameObject.SetActive(true);
			m_charSpinCount.ShowWords(CLobbyFreeSpinMgr._instaince._byteFreeSpin.ToString());
		}

		private void setWaitFreeSpin()
		{
			m_btnReSpin.gameObject.SetActive(true);
			m_imgContdownFrame.gameObject.SetActive(true);

			m_charSpinCount.ShowWords(CLobbyFreeSpinMgr._instaince._byteFreeSpin.ToString());
			m_charCountdownSec.ShowWords(CLobbyFreeSpinMgr._instaince.m_countdownSec.getSecToStrHMS());
			m_charReSpinDimand.ShowWords(CLobbyFreeSpinMgr._instaince.m_byteReSpinDiamond.ToString());
		}

		public static void openFreeSpinView()
		{
			// With no live view a new dialog is opened, and its Awake draws the UI; otherwise the
			// existing view cancels the loading overlay and redraws.
			if (null == m_freeSpinView)
			{
				DlgInfo dlgInfo = DialogViewSetUp.openLobbyFreeSpin();
			}
			else
			{
				UILoading.Cancel();
				refreshUI();
			}
		}
		public static void refreshUI()
		{
			// Static calls do nothing while no view exists.
			if (null == m_freeSpinView)
			{
				return;
			}
			m_freeSpinView.refresh();
		}
		public static void doCloseDialog()
		{
			if (null == m_freeSpinView)
			{
				return;
			}
			m_freeSpinView.m_dialogView.setCloseDialog();
		}
	}	
} // end of namespace Lobby.FreeSpin
