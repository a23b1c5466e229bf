/*
 * Shows either a Facebook-connect button or an invite button, with a matching background, based on
 * a static login flag that is re-read on Awake, on every enable, and after a Facebook login
 * reports back through RevSuccessUIProcess. Connecting hands this component to the login manager
 * as its UI callback target. Inviting sends an app request and, when it succeeds with a non-empty
 * request id, sends a server message built from the reply's recipient field.
 */
using UnityEngine;
using UnityEngine.UI;
using Login;
using A;

namespace Lobby
{
    public class CLobbyFriendMgrInvite : MonoBehaviour, IRevFbUIProcess
    {
        [SerializeField]
        Sprite[] m_arySprite;
        [SerializeField]
        Image m_imgBg;
        [SerializeField]
        Button m_btnConnectFb;
        [SerializeField]
        Button m_btnInvit;

        void Awake()
        {
            m_btnInvit.onClick.AddListener(onBtnClickSendInvited);
            m_btnConnectFb.onClick.AddListener(onBtnClickConnectFacebook);

            checkFacebookConnect();
        }

        void OnEnable()
        {
            checkFacebookConnect();
        }

        void checkFacebookConnect()
        {
            bool isFbLogin = CLoginMainProcess._bInstantlyLogin;
            m_btnConnectFb.gameObject.SetActive(isFbLogin);
            m_btnInvit.gameObject.SetActive(!isFbLogin);
            // m_arySprite must hold at least two sprites: index 0 is used while the login flag is
            // set, and index 1 otherwise.
            m_imgBg.sprite = isFbLogin ? m_arySprite[0] : m_arySprite[1];
        }

        void onBtnClickConnectFacebook()
        {
            CFBBinding fBBinding = new CFBBinding();
            // Setting m_uiProcess to this lets the login flow call RevSuccessUIProcess, which
            // re-runs the button visibility check.
            fBBinding.m_uiProcess = this;
            FBLoginMgr._instance.facebookLogin(fBBinding);
        }

        void onBtnClickSendInvited()
        {
            Utility.FbFeatures.AppReqiest m_appRequest = new Utility.FbFeatures.AppReqiest();
            m_appRequest.sMessage = CMessageLibrary.GetSystemMsg(1122);
            m_appRequest.callback = onInviteFrendsCallabck;
            Utility.FbFeatures.getInstance().runWork(m_appRequest);
        }

        void onInviteFrendsCallabck(bool _bStatus, string _sResult)
        {
            if(_bStatus)
            {
                Utility.FbFeatures.AppReqiest.JsonResult result = JsonUtility.FromJson<Utility.FbFeatures.AppReqiest.JsonResult>(_sResult);

                // A failed status or an empty request field sends nothing to the server.
                if(!string.IsNullOrEmpty(result.request))
                {
                    var protocol = new byte[] { 12, 8, 1 }; //send To Server
                    var idProtocol = result.to.sd();
                    protocol = new byte[][] { protocol, idProtocol }.sd();
                    var bIsSend = XMain.sendMessage(protocol);
                }
            }
        }

        #region IRevFbUIProcess
        public void RevSuccessUIProcess(bool bSuccess)
        {
            checkFacebookConnect();
        }
        #endregion
    }
}   // namespace Lobby
