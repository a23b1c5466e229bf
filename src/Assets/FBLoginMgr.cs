using A;
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine;

namespace Login
{
    //--------------------------------------------------------
	//
    // 功能說明 
	//  1.控制Facebook登入 
	//
    //-------------------------------------------------------- 
    public class FBLoginMgr : MonoBehaviour
    {
        public IFBLogin m_fbClientLogin;

        static FBLoginMgr m_instance = null;
        public static FBLoginMgr _instance
        {
            get
            { if (null == m_instance)
                { 
            		GameObject obj = new GameObject("FBLoginMgr");
                    m_instance = obj.AddComponent<FBLoginMgr>();
                }
                
                return m_instance;
            }
        }

		// Response by FaceBook
		public static string m_sAccessToken = string.Empty;
		public static string m_sUserID = string.Empty;

        void OnDestroy()
        {
            m_instance = null;
        }

        public void facebookLogin(IFBLogin _fblogin)
        {
            UILoading.ShowSimple(0f);

            m_fbClientLogin = _fblogin;
 
			if(!Facebook.Unity.FB.IsInitialized)
				Facebook.Unity.FB.Init(this.InitComplete, this.HideUnityWindow);
			else 
				doLogin();               
        }

		void doLogin()
		{
			if(!FB.IsLoggedIn)
			{
				var permissions = new List<string>() { "public_profile", "email", "user_friends" };
				Facebook.Unity.FB.LogInWithReadPermissions(permissions, this.AuthCallback);
			} 
			else
			{
				doClientLogin(AccessToken.CurrentAccessToken.TokenString, AccessToken.CurrentAccessToken.UserId);
			}
		}

        private void InitComplete()
        {
            if (Facebook.Unity.FB.IsInitialized) {
                Facebook.Unity.FB.ActivateApp();
            }

			doLogin();
        }

        private void HideUnityWindow(bool isShown)
        {
        }

        //call FB login
        private void AuthCallback(ILoginResult result)
        {
			string sStatus = result.Error;

			if(string.IsNullOrEmpty(sStatus))
			{ 
				if(FB.IsLoggedIn)
				{
					doClientLogin(result.AccessToken.TokenString, result.AccessToken.UserId);
					return;
				}
			}

			m_sAccessToken = string.Empty;
			m_sUserID = string.Empty;

			sStatus = "FB LoginFail " + sStatus; // Login Faile
			UILoading.Cancel();
			m_fbClientLogin.LoginFail(sStatus);
        }
		
		void doClientLogin(string sTokenString, string sUserId)
		{
			m_sAccessToken = sTokenString;
			m_sUserID = sUserId;

			m_fbClientLogin.LoginSuccess();

		}

        public static bool onInstancePlayBindFB(byte[] data)
        {
            //回傳狀況是否為成功 
            if (data[1] == 0x65)
            {
                UILoading.Cancel();
                XMain.m_instance.m_mainController.sendExitMainService();

                switch (data[2])
                {
                    //連線中斷
                    case 0:
                        {
                            ByteArray ba = new ByteArray(data);
                            ba.position = 3; //重置奇數點位

                            MainService.ShowErrorMsg(ba, 3);
                            m_instance.m_fbClientLogin.RevSuccess(false);
                        }
                        break;
                    //連線成功
                    case 1:
                        {
                            CGameMgr._instacne._sysSettingMgr.ClearInstantPlayAccountData();
                            CGameMgr._instacne._sysSettingMgr.setLoginStatus(CSysSettingsMgr.EAutoLogin.AUTO_FB);
                            CLoginMainProcess.setLoginType(CLoginMainProcess.LoginType.LoginByFB);
                            CGameMgr._instacne._playerMgr.setAccountInfo(CPlayerMgr.ETHIRTHPARTY.FacebookLogin, m_sUserID);
                            CGameMgr._instacne._playerMgr.getHeadDownload();
                            m_instance.m_fbClientLogin.RevSuccess(true);
#if UNITY_ANDROID
                            CAppsFlyer.sendCompleteTheRegustation(CGameMgr._instacne._playerMgr._sID);
#endif
                        }
                        break;
                }
                Destroy(m_instance.gameObject);
                m_instance = null;
            }
            return true;
        }
    }
    //---------------------------
}
