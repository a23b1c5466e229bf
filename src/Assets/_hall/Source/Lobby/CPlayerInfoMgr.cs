/*
 * Renders a player profile panel, with head picture, stat texts, nickname field, online state, ID
 * text and social buttons, for either the local player or another player. setProFileInfo stores
 * the identity, starts a Facebook picture download for Facebook accounts and refreshes the parts
 * that depend on the mode. setBaseData formats and shows the stats, and setHistoryData only stores
 * history. CProfileData<T> gives each cached item a timer when created. CProfileDataMgr<T> is a
 * string-keyed cache whose entries count as usable while isTimeLapse(300f) on their timer reports
 * false.
 */
namespace Lobby
{
    using Friend;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class CPlayerProfileMgr : MonoBehaviour
    {
        public static int MAX_FRIEND_FACEBOOK;
        public static int MAX_FRIEND_NOROMAL;
        [SerializeField]
        private UnityEngine.UI.Image m_imageHead;
        [SerializeField]
        private UnityEngine.UI.Image m_imgVip;
        /// <summary>
        /// Indexed by E_BASE_TEXT_TYPE values, so slot order must match the enum.
        /// </summary>
        [SerializeField]
        private UnityEngine.UI.Text[] m_aryText;
        [SerializeField]
        private CPublicOnlineShow m_onlineShow;
        [SerializeField]
        private CInputFieldNickNameMgr m_inputNickName;
        [SerializeField]
        private COtherPlayerButtonMgr m_buttonMgr;
        [SerializeField]
        private UnityEngine.UI.Text m_textPlayerId;
        private string m_sLastNickName;
        private CProfileData m_proFileData = new CProfileData();

        private void Awake()
        {
            // Resets the panel: every text slot shows "-", the ONLINE slot is blank, and the ID
            // text stays hidden until switcPlayerMode shows it for the local player.
            this.m_imgVip.gameObject.SetActive(false);
            if (null != this.m_imageHead)
            {
                this.m_imageHead.sprite = CPublicUseResource.getDefaultHead();
            }
            // Each array index is cast to the enum, so every existing slot gets the placeholder.
            for (int i = 0; i < this.m_aryText.Length; i++)
            {
                this.setTextItem((E_BASE_TEXT_TYPE) i, "-");
            }
            this.setTextItem(E_BASE_TEXT_TYPE.ONLINE, string.Empty);
            this.m_textPlayerId.gameObject.SetActive(false);
        }

        private void setAccount(string sAccount)
        {
            this.m_proFileData.m_account = new CAccountInfo(sAccount);
            if (this.m_proFileData.m_account._bFacebookLogin)
            {
                // Unregistering first stops repeated setAccount calls from adding duplicate
                // callbacks.
                Utility.FbFriendManager.getInstance().removeDelegateFriendPictureData(new Utility.FbFriendManager.DelegateFriendPictureData(this.onCallBackPicDownload));
                Utility.FbFriendManager.getInstance().AddDelegateFriendPictureData(new Utility.FbFriendManager.DelegateFriendPictureData(this.onCallBackPicDownload));
                // The picture arrives later through onCallBackPicDownload.
                Utility.FbFriendManager.getInstance().GetFbSprite(this.m_proFileData.m_account._sPictureID);
            }
        }

        public void setBaseData(STR_PROFILE_BASE strData, bool _bFacebookLogin)
        {
            this.m_proFileData.m_strBase = strData;
            // "n0" adds group separators and drops decimals, for example 1234567 becomes
            // "1,234,567" under an en-US culture.
            string sLv = strData.m_ushortLV.ToString("n0");
            string sMoney = strData.m_iMoney.ToString("n0");
            string sDiamond = strData.m_iDiamond.ToString("n0");
            string sLotto = strData.m_ushortLotoery.ToString("n0");
            // The friend limit is 100 for Facebook logins and 20 otherwise.
            int iMAX = !_bFacebookLogin ? 20 : 100;
            ushort u = strData.m_ushortFriends;
            // The count is capped at 100 whatever the limit: 130 Facebook friends shows "100/100",
            // while 25 friends without Facebook shows "25/20".
            if (u > 100)
            {
                u = 100;
            }
            string sFriend = u.ToString("0") + "/" + iMAX.ToString();
            string sStart = strData.m_ushortStars.ToString("n0");
            string sTrophy = strData.m_ushortAchievements.ToString("n0");
            this.setTextItem(E_BASE_TEXT_TYPE.LV, sLv);
            this.setTextItem(E_BASE_TEXT_TYPE.MONEY, sMoney);
            this.setTextItem(E_BASE_TEXT_TYPE.DIAMOND, sDiamond);
            this.setTextItem(E_BASE_TEXT_TYPE.LOTO, sLotto);
            this.setTextItem(E_BASE_TEXT_TYPE.FRIENDS, sFriend);
            this.setTextItem(E_BASE_TEXT_TYPE.STARS, sStart);
            this.setTextItem(E_BASE_TEXT_TYPE.ACHIEVEMENTS, sTrophy);
        }

        public void setHistoryData(STR_PROFILE_HISTORY strData)
        {
            this.m_proFileData.m_strHistory = strData;
        }

        private void setPlayerIdText()
        {
            string sText = CMessageLibrary.GetSystemMsg(0x4c5, this.m_proFileData.m_strProFileInfo.m_playerId, false);
            this.m_textPlayerId.text = sText;
        }

        private void setPlayerMode(E_PLAYER_MODE eType)
        {
            this.switcPlayerMode();
        }

        public void setProFileInfo(STR_PROFILE_INFO _info)
        {
            this.m_proFileData.m_strProFileInfo = _info;
            this.setAccount(_info.m_sAccount);
            this.refreshUI();
        }

        private void setTextItem(E_BASE_TEXT_TYPE eType, string sText)
        {
            int idx = (int) eType;
            // An index past the end of the array is ignored, so a panel with fewer text slots
            // skips those stats.
            if (idx >= this.m_aryText.Length)
            {
            }
            else
            {
                this.m_aryText[idx].text = sText;
            }
        }

        public void setLastNickName()
        {
            this.m_inputNickName.setLastNickName();
        }

        public void setShowNickName(string sName)
        {
            // The stored info is updated as well, so a later refreshUI shows the same name.
            this.m_proFileData.m_strProFileInfo.m_sNickName = sName;
            this.m_inputNickName.setNickName(sName);
        }

        private void setUIOnlineStatus()
        {
            this.m_onlineShow.setLastOnlineTime(this.m_proFileData.m_strProFileInfo.m_byteOnlineStatus, false);
        }

        private void switcPlayerMode()
        {
            // Self mode shows the ID text and an editable nickname. Other-player mode shows the
            // online status and blanks the ID slot.
            bool bSelf = this.m_proFileData.m_strProFileInfo.m_eProFileMode == E_PLAYER_MODE.PLAYER_SELF;
            this.m_textPlayerId.gameObject.SetActive(bSelf);
            this.m_onlineShow.gameObject.SetActive(!bSelf);
            this.m_buttonMgr.initData(this.m_proFileData.m_strProFileInfo);
            this.m_inputNickName.setInputFiledEnable(bSelf);
            if (!bSelf)
            {
                this.setTextItem(E_BASE_TEXT_TYPE.ID, string.Empty);
            }
        }

        private void onCallBackPicDownload(Utility.FbFriendManager.EFbDataType _eFbDataType, string _sId, string _sName, Sprite _Sprite, string sMessage)
        {
            // The callback receives every picture download, so it keeps only the one for this
            // profile's picture ID. A null sprite leaves the current head as it is.
            if (_sId == this.m_proFileData.m_account._sPictureID)
            {
                if (null != _Sprite)
                {
                    this.m_imageHead.sprite = _Sprite;
                }
            }
        }

        private void OnDestroy()
        {
            // A new delegate with the same target and method is equal to the registered one, so
            // this removes it and the manager stops calling into a destroyed component.
            Utility.FbFriendManager.getInstance().removeDelegateFriendPictureData(new Utility.FbFriendManager.DelegateFriendPictureData(this.onCallBackPicDownload));
        }

        private void refreshUI()
        {
            this.switcPlayerMode();
            this.setPlayerIdText();
            this.setUIOnlineStatus();
            this.setShowNickName(this.m_proFileData.m_strProFileInfo.m_sNickName);
            this.m_buttonMgr.initData(this.m_proFileData.m_strProFileInfo);
        }

        public enum E_BASE_TEXT_TYPE
        {
            LV,
            ONLINE,
            MONEY,
            DIAMOND,
            LOTO,
            FRIENDS,
            STARS,
            ACHIEVEMENTS,
            ID
        }

        public enum E_PLAYER_MODE
        {
            PLAYER_SELF,
            OTHER_PLAYER
        }

        public class CProfileData
        {
            public CAccountInfo m_account;
            public CPlayerProfileMgr.STR_PROFILE_INFO m_strProFileInfo;
            public STR_PROFILE_BASE m_strBase;
            public STR_PROFILE_HISTORY m_strHistory;
        }

        /// <summary>
        /// A struct, so each setter stores its own copy; setShowNickName changes only the copy held
        /// in m_proFileData.
        /// </summary>
        public struct STR_PROFILE_INFO
        {
            public CPlayerProfileMgr.E_PLAYER_MODE m_eProFileMode;
            public string m_playerId;
            public string m_sAccount;
            public string m_sNickName;
            public byte m_byteOnlineStatus;
            public bool m_bAlreadyFriend;
            public bool m_bSendGift;
            public bool m_bAddFriend;
        }
    }

    public class CProfileData<T>
    {
        public T m_data = default(T);
        public Public.CTimeLapse m_timeLapse = new Public.CTimeLapse();

        public CProfileData(T data)
        {
            this.m_data = data;
        }

        public T getData()
        {
            return this.m_data;
        }
    }

    public class CProfileDataMgr<T>
    {
        /// <summary>
        /// Static, so one shared instance exists per type argument T.
        /// </summary>
        private static CProfileDataMgr<T> m_dataMgr;
        public List<CProfileData<T>> m_listData = new List<CProfileData<T>>();
        public Dictionary<string, CProfileData<T>> m_dictionaryData = new Dictionary<string, CProfileData<T>>();
        public string m_sClickPlayerID = string.Empty;
        public static float UPDATE_TIME = 0f;

        public void addItem(string sID, T _item)
        {
            CProfileData<T> profile = new CProfileData<T>(_item);
            // Remove-then-add replaces the stored entry and its timer.
            if (this.m_dictionaryData.ContainsKey(sID))
            {
                bool bSuccess = this.m_dictionaryData.Remove(sID);
            }
            this.m_dictionaryData.Add(sID, profile);
        }

        /// <summary>
        /// Throws KeyNotFoundException when the clicked ID is not cached.
        /// </summary>
        public T getClickPlayerData()
        {
            return this.m_dictionaryData[this.m_sClickPlayerID].getData();
        }

        public T getUsefulData(string sID)
        {
            if (this.m_dictionaryData.ContainsKey(sID) && (!this.m_dictionaryData[sID].m_timeLapse.isTimeLapse(300f)))
            {
                return this.m_dictionaryData[sID].getData();
            }
            // Returns default(T), which is null for reference types, when the ID is missing or its
            // timer has lapsed.
            return default(T);
        }

        public bool isUsefulData(string sID)
        {
            if (this.m_dictionaryData.ContainsKey(sID) && !(this.m_dictionaryData[sID].m_timeLapse.isTimeLapse(300f)))
            {
                return true;
            }
            return false;
        }

        public void removeItem(string sID)
        {
            bool bSuccess = this.m_dictionaryData.Remove(sID);
        }

        /// <summary>
        /// An instance property that still returns the one static cache shared for T.
        /// </summary>
        public CProfileDataMgr<T> _instance
        {
            get
            {
                if (m_dataMgr == null)
                {
                    m_dataMgr = new CProfileDataMgr<T>();
                }
                return m_dataMgr;
            }
        }
    }
}
