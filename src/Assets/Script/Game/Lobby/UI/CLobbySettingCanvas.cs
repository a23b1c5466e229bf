/*
 * Settings panel in the lobby. Awake wires the buttons and toggles, restores the music and sound
 * switches from the system settings, and reads four link addresses from the message library. Start
 * then shows the dialog through the CGenerallyDialogView on the same object. Flipping a switch
 * updates its on/off icons, the stored setting and the player volume together, and OnDestroy saves
 * the settings. The bind and logout buttons are set up when the panel opens and again when the
 * Facebook binding reports back through IRevFbUIProcess.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Lobby.Store;
using Login;

namespace Lobby
{
	public class CLobbySettingCanvas : MonoBehaviour , IRevFbUIProcess
	{
		CGenerallyDialogView m_dialogView;

		[SerializeField]
		Toggle m_toggleBGM;

		[SerializeField]
		GameObject m_goOffBGM;
		[SerializeField]
		GameObject m_goOnBGM;

		[SerializeField]
		Toggle m_toggleSound;

		[SerializeField]
		GameObject m_goOffSound;
		[SerializeField]
		GameObject m_goOnSound;

		[SerializeField]
		Button m_btnBind;

		[SerializeField]
		Button m_btnLogout;
		[SerializeField]
		Image m_imageLogoutText;

		[SerializeField]
		Button m_btnGames;
		[SerializeField]
		Button m_btnFeedack;
		[SerializeField]
		Button m_btnHelp;
		[SerializeField]
		Button m_btnFanPage;

		[SerializeField]
		Image	m_imageTitle;

		string URL_GAME = string.Empty;
		string URL_FEEDACK = string.Empty;
		string URL_HELP = string.Empty;
		string URL_FAN_PAGE = string.Empty;

		void Awake()
		{
			m_dialogView = GetComponent<CGenerallyDialogView>();

			// 更多遊戲
			m_btnGames.onClick.AddListener(onGames);
			// 建議
			m_btnFeedack.onClick.AddListener(onFeedack);
			// 幫助
			m_btnHelp.onClick.AddListener(onHelp);
			// 粉絲專頁
			m_btnFanPage.onClick.AddListener(onFanPage);

			// title
			m_imageTitle.SetNativeSize();

			// 音樂
			m_toggleBGM.onValueChanged.AddListener(onValueChangedBGM);
			// The listener is added before isOn is assigned. If the saved value differs from the
			// toggle's current state, the change handler also runs here and plays the click sound.
			m_toggleBGM.isOn = CGameMgr._instacne._sysSettingMgr._musicSwitch;
			// Called directly because assigning an unchanged isOn raises no event; without this
			// call the icons and volume would not be set when the panel opens.
			setChangedBGM(m_toggleBGM.isOn);

			// 音效
			m_toggleSound.onValueChanged.AddListener(onValueChangedSound);
			m_toggleSound.isOn = CGameMgr._instacne._sysSettingMgr._soundSwitch;
			setChangedSound(m_toggleSound.isOn);

			// Facebook 綁定
			m_btnBind.onClick.AddListener(onBindFacebook);

			// 登出
			m_btnLogout.onClick.AddListener(onLogout);
			m_imageLogoutText.SetNativeSize();

			checkBindBtnStatus();

			// URL Setting
			URL_GAME = CMessageLibrary.GetSystemMsg( 6001 );
			URL_FEEDACK = CMessageLibrary.GetSystemMsg( 6002 );
			URL_HELP = CMessageLibrary.GetSystemMsg( 6003 );
			URL_FAN_PAGE = CMessageLibrary.GetSystemMsg( 6004 );
		}

		void Start()
		{
			// m_dialogView is fetched in Awake, so the CGenerallyDialogView must be on this same
			// object before Start runs.
			m_dialogView.startShowDialog();
		}

		public void checkBindBtnStatus()
		{
			// 對局狀態下,不給做 綁定/登出
			m_btnBind.interactable = !Lobby._bEnterGame;
			// While a game is entered, both buttons can still show but cannot be pressed.
			m_btnLogout.interactable = !Lobby._bEnterGame;

			// 已綁定Facebook,隱藏綁定Tips
			if(CGameMgr._instacne._playerMgr._bFacebookLogin == true)
			{
				// Once Facebook is logged in only logout stays shown; otherwise both buttons are
				// shown.
				m_btnBind.gameObject.SetActive(false);
				m_btnLogout.gameObject.SetActive(true);
			}
			else
			{
				m_btnBind.gameObject.SetActive(true);
				m_btnLogout.gameObject.SetActive(true);
			}
		}

		void OnDestroy()
		{
			// Saves any switch changes made while the panel was open.
			CGameMgr._instacne._sysSettingMgr.Save();
		}

		void onValueChangedBGM(bool bStatus)
		{
			CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
			setChangedBGM(bStatus);
		}
		void setChangedBGM(bool bStatus)
		{
			if(bStatus == true)
			{
				m_goOffBGM.SetActive(false);
				m_goOnBGM.SetActive(true);
			}
			else
			{
				m_goOffBGM.SetActive(true);
				m_goOnBGM.SetActive(false);
			}

			CGameMgr._instacne._sysSettingMgr._musicSwitch = bStatus;
			// Volume is either full or muted: true maps to 1 and false maps to 0.
			SoundPlayer.SetMusicVolumn(bStatus? 1 : 0);
		}

		void onValueChangedSound(bool bStatus)
		{
			CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
			setChangedSound(bStatus);
		}
		void setChangedSound(bool bStatus)
		{
			if(bStatus == true)
			{
				m_goOffSound.SetActive(false);
				m_goOnSound.SetActive(true);
			}
			else
			{
				m_goOffSound.SetActive(true);
				m_goOnSound.SetActive(false);
			}

			CGameMgr._instacne._sysSettingMgr._soundSwitch = bStatus;
			SoundPlayer.SetSoundVolumn( bStatus? 1 : 0 );
		}

		void onBindFacebook()
		{
			CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
			UILoading.ShowSimple();

			CFBBinding fb = new CFBBinding();
			// This canvas receives the binding result, and RevSuccessUIProcess then refreshes the
			// buttons.
			fb.m_uiProcess = (IRevFbUIProcess)this;
			FBLoginMgr._instance.facebookLogin(fb);
		}

		void onLogout()
		{
			CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);

			// 登出 : 設置自動登入狀態
			CGameMgr._instacne._sysSettingMgr.setLoginStatus(CSysSettingsMgr.EAutoLogin.NOT);
			// The auto-login status is set to NOT before the logout flow is started.
			XMain.m_instance.onClickLogout();
		}

		void onGames()
		{
			CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
			// The URL strings stay empty until Awake has read them from the message library.
			OpenLink.openURL(URL_GAME);
		}
		void onFeedack()
		{
			CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
			OpenLink.openURL(URL_FEEDACK);
		}
		void onHelp()
		{
			CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
			OpenLink.openURL(URL_HELP);
		}
		void onFanPage()
		{
			CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
			OpenLink.openURL(URL_FAN_PAGE);
		}

		///////////////////////////
		//! Interface IRevFbUIProcess
		public void RevSuccessUIProcess(bool bSuccess)
		{
			// The result flag is not checked. The buttons are recomputed from the current login
			// state either way.
			checkBindBtnStatus();
		}
	} //CLobbySettingCanvas : MonoBehaviour
}//namespace Lobby
