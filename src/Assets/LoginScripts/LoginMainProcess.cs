/*
 * Runs the login screen: Awake resets game state, wires the guest and Facebook buttons, and either
 * starts a login at once from the saved auto-login setting or shows the buttons for a manual
 * choice. The chosen mode lives in a static field that other classes read, and goLogin hands off
 * either to XMain.Login or to FBLoginMgr. Server requests are byte arrays that start with a
 * two-byte header, followed by fields from the get* helpers. Replies arrive through
 * onGetInstancePlayerID and onLoginSuccess, which read bytes 1 and 2 and then continue, retry, or
 * show an error whose callback InitUI brings the buttons back.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Login
{
    //--------------------------------------------------------
	//
    // 功能說明
	//  1.控制登入，選擇FB登入或測試登入 
	//	2.根據登入選擇處理
	//
    //--------------------------------------------------------

    public class CLoginMainProcess : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy, so it is null whenever no login screen object
        /// exists.
        /// </summary>
        public static CLoginMainProcess m_logMainProcess = null;

        public enum LoginType
        {
            LoginByInstantPlay = 0,
            LoginByFB = 1
        }

        /// <summary>
        /// Static, so it outlives this object; FBLoginMgr sets it to LoginByFB after a successful
        /// bind, and loginAgain reads it to choose which request to send.
        /// </summary>
        static LoginType m_eLoginType = LoginType.LoginByInstantPlay;
        public static LoginType _eLoginType
        {
            get { return m_eLoginType; }
        }

        public static bool _bInstantlyLogin
        {
            get
            {
                return (_eLoginType == LoginType.LoginByInstantPlay);
            }
        }

        public static bool _bFacebookLogin
        {
            get
            {
                return (_eLoginType == LoginType.LoginByFB);
            }
        }

        public Button m_btnGuest;
        public Button m_btnFb;
        public Text m_textVer;

        void Awake()
        {
            XMain.setAllCameraOrthographicCompensation();
			CGameMgr._instacne.clear();
            DialogMgr.StartChangingScene( EExcutedScene.LOGIN );
            DialogMgr.FinishChangingScene();

            m_logMainProcess = this;
            m_btnGuest.onClick.AddListener(() => onBtnClick(m_btnGuest.gameObject));
            m_btnFb.onClick.AddListener(() => onBtnClick(m_btnFb.gameObject));

            // Any saved setting other than NOT skips the manual choice: AUTO_FB selects Facebook,
            // every other value selects guest login, and goLogin starts immediately with the
            // buttons disabled.
            if (CGameMgr._instacne._sysSettingMgr.eAutoLogin != CSysSettingsMgr.EAutoLogin.NOT)
            {
                if (CGameMgr._instacne._sysSettingMgr.eAutoLogin == CSysSettingsMgr.EAutoLogin.AUTO_FB)
                {
                    setLoginType(CLoginMainProcess.LoginType.LoginByFB);
                }
                else
                {
                    setLoginType(CLoginMainProcess.LoginType.LoginByInstantPlay);
                }

                HideAll();
                goLogin();
            }
            else // 需手動登入
            {
                InitUI();
                UILoading.Cancel();
            }
			
		     Lobby.CSociaSuggestionFriendMgr.m_bSendSuggestionList = false;
            
            string strVer = string.Empty;
            // With 1.3901 the message gets "1.39", and strDec takes characters 4–5 of "1.3901",
            // giving ".01", so the label shows the two versions joined.
            string strChnVer = CMessageLibrary.GetSystemMsg(CMessage.eINFO_CODE.eFun_1222, 1.3901f.ToString("0.00"), true);
            string strDec = string.Format(".{0}", 1.3901f.ToString("0.0000").Substring(4, 2));
            strVer = strVer + strChnVer + strDec;
            
            m_textVer.text = strVer;

            MusicPlayer.Play(MusicPlayer.MUSIC.LOGIN);
        }

        void OnDestroy()
        {
            m_logMainProcess = null;
        }

        public static void setLoginType(LoginType eType)
        {
            m_eLoginType = eType;
        }

        /// <summary>
        /// Both buttons are reactivated first; then a saved auto-login hides the other option, with
        /// AUTO_FB hiding guest and AUTO_InstantPlay hiding Facebook, so a returning player only
        /// sees the path used before.
        /// </summary>
        void setInteractable(bool bShow)
        {
            m_btnGuest.gameObject.SetActive(true);
            m_btnFb.gameObject.SetActive(true);

            m_btnGuest.interactable = bShow;
            m_btnFb.interactable = bShow;

            if (CGameMgr._instacne._sysSettingMgr.eAutoLogin == CSysSettingsMgr.EAutoLogin.AUTO_FB)
            {
                m_btnGuest.gameObject.SetActive(false);
            }
            else if (CGameMgr._instacne._sysSettingMgr.eAutoLogin == CSysSettingsMgr.EAutoLogin.AUTO_InstantPlay)
            {
                m_btnFb.gameObject.SetActive(false);
            }
        }

        void goLogin()
        {
            // The loading overlay is shown before either path; failure branches in the reply
            // handlers cancel it.
            UILoading.Show(0f);

            if (_bFacebookLogin)
            {
                onCallFacebookLogin();
            }
            else
            {
                onClickInstantPlay();
            }
        }

        // 1. 直接登入
        void onClickInstantPlay()
        {
            // Guest login passes empty credentials to XMain.Login; the ID and token are sent later
            // by loginAgain.
            bool flag = XMain.m_instance.Login(string.Empty, string.Empty);
        }

        // 2. 使用FB登入
        void onCallFacebookLogin()
        {
            HideAll();
            // A new CNormalFBlogin is passed on each attempt; FBLoginMgr keeps it and reports the
            // Facebook and server results to it.
            FBLoginMgr._instance.facebookLogin(new CNormalFBlogin());
        }

        void onBtnClick(GameObject obj)
        {
            CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);

            HideAll();

            if (obj == m_btnFb.gameObject)
            {
                setLoginType(LoginType.LoginByFB);
            }
            else
            {
                setLoginType(LoginType.LoginByInstantPlay);
            }

            goLogin();
        }

        public void HideAll()
        {
            setInteractable(false);
        }

        public void InitUI()
        {
            setInteractable(true);
        }

        /// <summary>
        /// Sends the real login request once the service is reachable. A saved AUTO_FB setting
        /// forces Facebook mode even when the static type currently says guest.
        /// </summary>
        public void loginAgain()
        {
            if (CGameMgr._instacne._sysSettingMgr.eAutoLogin == CSysSettingsMgr.EAutoLogin.AUTO_FB)
            {
                setLoginType(CLoginMainProcess.LoginType.LoginByFB);
            }

            if (_bInstantlyLogin)
            {
                // 是第一次登入?
                //判斷是否為第一次登入,讀取本地檔案配合先前登入資料,判斷是否要進行帳號自動轉移
                loginByDeviceID();
            }
            else if (_bFacebookLogin)
            {
                loginByFacebook();
            }
        }
        /// <summary>
        /// Returns true only when neither the saved file nor the in-memory settings hold both an ID
        /// and a token. If the file has both, they are copied into settings; if only memory has
        /// them, they are written back to the file with the device string, tab-separated.
        /// </summary>
        bool isFirstLogin() // 真的第一次? 
        {
            bool bFirstLogin;
            string sID = CGameMgr._instacne._sysSettingMgr.getUserIDFromFile();
            string sToken = CGameMgr._instacne._sysSettingMgr.getUserTokenFromFile();

            if (!string.IsNullOrEmpty(sID) && !string.IsNullOrEmpty(sToken))
            {
                CGameMgr._instacne._sysSettingMgr._UserID = sID;
                CGameMgr._instacne._sysSettingMgr._UserToken = sToken;
                bFirstLogin = true; //不為第一次進入遊戲
            }
            else if( CGameMgr._instacne._sysSettingMgr._bExistID_Token )
            {
                sID = CGameMgr._instacne._sysSettingMgr._UserID;
                sToken = CGameMgr._instacne._sysSettingMgr._UserToken;

                CGameMgr._instacne._sysSettingMgr.writeDeviceInfoToFile(sID + "\t" + sToken + "\t" + getDevice());
                bFirstLogin = true;
            }
            else
            { 
                bFirstLogin = false;
            }
            
            return !bFirstLogin;
        }

        /// <summary>
        /// Platform and language are sent as fixed single bytes, 1 and 0.
        /// </summary>
        byte[] getBytePlatform()
        {
            return new byte[1] { 1 };
        }

        byte[] getBytesVersion()
        {

            // In test mode the version field is "1". Otherwise InvariantCulture keeps '.' as the
            // separator, so "1.3901" is sent whatever the device locale.
            if (XMain.m_instance.m_bTestMode == true)
            {
                return A.be.se("1"); //測試用版本號
            }
            else
            {
                return A.be.se(1.3901f.ToString(System.Globalization.CultureInfo.InvariantCulture)); //為確認Server端支援之Client的版本號
            }
        }
        byte[] getCountryCode()
        {
            return A.be.se("WD"); //WD
        }

        byte[] getBytesLanguage()
        {
            return new byte[1] { 0 };
        }

        byte[] getBytesPlayNowID()
        {
            return A.be.se(CGameMgr._instacne._sysSettingMgr._UserID);
        }
        byte[] getBytesPlayNowToken()
        {
            return A.be.se(CGameMgr._instacne._sysSettingMgr._UserToken);
        }

        byte[] getBytesFBID()
        {
            return A.be.se(FBLoginMgr.m_sUserID);
        }
        byte[] getBytesFBToken()
        {
            return A.be.se(FBLoginMgr.m_sAccessToken);
        }

        string getDevice()
        {
			string sDeviceID = System.DateTime.Now.ToString() + "," + System.DateTime.Now.Ticks.ToString();
			// A device ID saved to file wins; only when it is empty is one built from the parts
			// that Utility.CMD5.getMD5HashToShort returns for Unity's deviceUniqueIdentifier.
			sDeviceID = CGameMgr._instacne._sysSettingMgr.getDeviceIdFromFile();

			if(string.IsNullOrEmpty(sDeviceID) == true)
			{
				string[] sUUid = Utility.CMD5.getMD5HashToShort(SystemInfo.deviceUniqueIdentifier);
				sDeviceID = sUUid[0] + sUUid[1] + sUUid[1];
			}

            return sDeviceID;
        }

        byte[] getByteDevice()
        {
            string sDeviceId = getDevice();
            return A.be.se(sDeviceId);
        }

        public void loginByDeviceID(string sIMEI = "")
        {
            // Header {0,0} asks the server to create a guest account. It carries the country code
            // plus either the device string or the caller's IMEI override, which the
            // duplicate-IMEI retry in onGetInstancePlayerID supplies.
            bool bFirstLogin = isFirstLogin(); // 是真正的第一次? 
            if (bFirstLogin)
            { //若為第一次登入
                byte[] reqbuff = new byte[2] { 0, 0 };
                if (string.IsNullOrEmpty(sIMEI))
                {
                    reqbuff = A.be.sd(reqbuff, getCountryCode(), getByteDevice());
                }
                else
                {
                    reqbuff = A.be.sd(reqbuff, getCountryCode(), A.be.se(sIMEI));
                }
                bool result = XMain.m_instance.m_mainController.mainService.su(reqbuff);
            }
            else
            {
                // An ID and token already exist, so the guest login request is sent directly.
                sendInstancePlayerLoginToService();
            }
        }

        void sendInstancePlayerLoginToService(){
			// Fields follow in a fixed order after the header: platform, version, language, ID,
			// token.
			byte[] reqbuff = new byte[2] { 01, 00 };	//1:主要種類為登入，2:次要種類為instance登入
			reqbuff = A.be.sd(reqbuff, getBytePlatform(), getBytesVersion(), getBytesLanguage(),
				getBytesPlayNowID(), getBytesPlayNowToken());

			bool result = XMain.m_instance.m_mainController.mainService.su(reqbuff);
        }

        //test server and product server login by FB
        void loginByFacebook()
        {
            // Same layout as the guest request, but it sends the user ID and access token that
            // FBLoginMgr stored after Facebook authentication.
            byte[] reqbuff = new byte[2] { 1, 1 };	//1:主要種類為登入，2:次要種類為FB登入
            reqbuff = A.be.sd(reqbuff, getBytePlatform(), getBytesVersion(), getBytesLanguage(), getBytesFBID(), getBytesFBToken());
            XMain.m_instance.m_mainController.mainService.su(reqbuff);
        }

        public bool onGetInstancePlayerID(byte[] data) // 回來會得到自動產生的 ID token
        {
            // Only replies with data[1] equal to 0 are handled, and data[2] then picks the case;
            // every path returns true.
            ByteArray ba = new ByteArray(data);
            string sGoogleErrorMsg = string.Empty;

            if(data[1] == 0) // 0 = 失敗
            {
                switch(data[2])
                {
                    // 資料庫連線失敗或其他原因，連線中斷
                case 0:
                    {
                        ba.position = 3; //重置奇數點位
  
                        XMain.m_instance.m_mainController.sendExitMainService();
                        // Server or database failure: the main service is exited and the error
                        // message is shown, and its callback restores the buttons.
                        string sMsg = MainService.ShowErrorMsg(ba, 3, new UnityEngine.Events.UnityAction(InitUI));						 
						}
                        break;
                case 1:
                        // Success: ID and token are read from offset 3. If an ID was already in
                        // memory, the old and new IDs are reported before being overwritten.
                        string sID = string.Empty;
                        string sToken = string.Empty;
                        ba = new ByteArray(data);
                        ba.position = 3;
                        {
                            // 登入成功取回ID Token
                            sID = ba.readStringByLength();
                            sToken = ba.readStringByLength();
                            if (!string.IsNullOrEmpty(CGameMgr._instacne._sysSettingMgr._UserID))
                            {
                                sGoogleErrorMsg = string.Format("[0,0,1] id error oldId:{0} revID:{1}", CGameMgr._instacne._sysSettingMgr._UserID, sID);
                                MainService.sendScoreErrorToGoogle(sGoogleErrorMsg, "onGetInstancePlayerID");
                            }

                            CGameMgr._instacne._sysSettingMgr._UserID = sID;
                            CGameMgr._instacne._sysSettingMgr._UserToken = sToken;

                            //傳回的sID與saveT為下次連線的憑證!!!雷!!!
                            CGameMgr._instacne._sysSettingMgr.writeDeviceInfoToFile(sID + "\t" + sToken + "\t" + getDevice());

                            // Saving and then sending at once chains ID creation straight into the
                            // guest login.
                            sendInstancePlayerLoginToService();
                        }
                        break;
                case 2:
                        // The server no longer knows the saved ID and token, so local guest data
                        // is cleared and account creation is requested again.
                        CGameMgr._instacne._sysSettingMgr.ClearInstantPlayAccountData();
                        loginByDeviceID();
                        sGoogleErrorMsg = "ID and Token is not exist at server. create new one";
                        MainService.sendScoreErrorToGoogle(sGoogleErrorMsg, "onGetInstancePlayerID");
                        break;
                case 3:
                        {
                            ba = new ByteArray(data);
                            ba.position = 3; //重置奇數點位

                            string sServerImei = string.Empty;

							// If ba.Count exceeds 3, the server's IMEI is read; otherwise the
							// local device string tagged "revNoImei" is used.
							if(ba.Count > 3)
							{
								sServerImei = ba.readString();
							}
							else
							{						                            
								sServerImei = getDevice()+"revNoImei";
							}

                            // UnityEngine.Random.Range with ints excludes the maximum, so a suffix
                            // from 0 to 19 is appended: "abc" could become "abc7". The retry then
                            // sends this changed value.
                            string sImei = sServerImei + UnityEngine.Random.Range(0,20);
                            loginByDeviceID(sImei);
                            sGoogleErrorMsg = "IMEI_sv" + sServerImei + " IMEI_cli:" + sImei;
                            MainService.sendScoreErrorToGoogle("imei is aready exist at server", sGoogleErrorMsg);
						}
                        break;
                }
            }

            return true;
        }

        //test server and product server login by device
        public bool onLoginSuccess(byte[] data)
        {
            // Replies shorter than three bytes are ignored, because both data[1] and data[2] are
            // read below.
            if (data.Length < 3) { return true; }

            ByteArray ba = new ByteArray(data);

            // A status of 0 means failure, so the overlay is cancelled before the type-specific
            // handling.
            if (data[2] == 0)
            {
                UILoading.Cancel();
            }

            // data[1] gives the login type (0 guest, 1 Facebook), and data[2] the result (0
            // failure, 1 success); other values do nothing.
            switch (data[1])
            {
                // Instance 3段式登入 資料庫連線失敗或其他原因，連線中斷
                case 0:
                    if (data[2] == 0)
                    {
                        XMain.m_instance.m_mainController.sendExitMainService();
                        ba.position = 3; //重置奇數點位
                        string sMsg = MainService.ShowErrorMsg(ba, 3, new UnityEngine.Events.UnityAction(InitUI));
                    }
                    else if (data[2] == 1)
                    {
                        // Saving AUTO_InstantPlay makes the next Awake log in as guest without
                        // showing the buttons.
                        CGameMgr._instacne._sysSettingMgr.setLoginStatus(CSysSettingsMgr.EAutoLogin.AUTO_InstantPlay);
                        XMain.m_instance.loadSceneWithLoading("preLobby");
						}
                    break;
                    // First get FB id and FB token , Fail is First login Failed
                case 1:
                    if (data[2] == 0)
                    {
                        ba.position = 3; //重置奇數點位
                    string sMsg = MainService.ShowErrorMsg(ba, 3, new UnityEngine.Events.UnityAction(InitUI));
						XMain.m_instance.m_mainController.sendExitMainService();
                        // The Facebook handler is told the server login failed, after the error
                        // shows and the main service is exited.
                        FBLoginMgr._instance.m_fbClientLogin.RevSuccess(false);
                    }
                    else if (data[2] == 1)
                    {
                        // Saving AUTO_FB before switching scenes makes later launches log in
                        // through Facebook automatically.
                        CGameMgr._instacne._sysSettingMgr.setLoginStatus(CSysSettingsMgr.EAutoLogin.AUTO_FB);
                        FBLoginMgr._instance.m_fbClientLogin.RevSuccess(true);
                        XMain.m_instance.loadSceneWithLoading("preLobby");
					}
                    break;
            }

            return true;
        }
    }
}
