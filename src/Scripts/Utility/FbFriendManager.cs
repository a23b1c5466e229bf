/*
 * Loads Facebook profiles (the player's own, friends who play, and invitable friends) through
 * Graph API requests, caches each as an FbFriendData keyed by id, and downloads each profile
 * picture once into a Sprite. Friend lists are paged by coroutines that send one request, then
 * wait until ReadFbData stores the next cursor through SetAfter, and stop when that cursor comes
 * back empty. Callers read ids by position from two ordered lists and subscribe to two delegate
 * lists: one is told when a picture is ready, the other how each page or failed request ended.
 */
using Facebook.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Utility
{
    public class FbFriendManager
    {
        static string READ_FB_PERSONAL_DATA = null;
        static string READ_FB_INVITE_FRIEND_LIST = null;
        static string READ_FB_FRIEND_LIST = null;
        /// <summary>
        /// Ids in arrival order for friends who play, and also for any profile added through
        /// setFbFriendData; positions here are what GetFriendId indexes.
        /// </summary>
        List<string> m_sListFbFriendIdSort = new List<string>();
        List<string> m_sListFbInviteFriendIdSort = new List<string>();
        /// <summary>
        /// Cache of every loaded profile, keyed by id; an id is added once and later pages or
        /// lookups carrying the same id keep the first entry.
        /// </summary>
        Dictionary<string, FbFriendData> m_dictionaryFbFriendData = new Dictionary<string, FbFriendData>();
        /// <summary>
        /// Paging cursor and wait flag for the game-friend coroutine: the flag is set before each
        /// request and cleared by SetAfter when the page has been stored.
        /// </summary>
        string m_sAfter = string.Empty;
        bool m_bRumAfter = true;
        /// <summary>
        /// Same cursor and wait flag pair for the invitable-friend coroutine.
        /// </summary>
        string m_sInviteAfter = string.Empty;
        bool m_bRumInviteAfter = true;

        public delegate void DelegateFriendPictureData(FbFriendManager.EFbDataType _eFbDataType, string _sId, string _sName, Sprite _Sprite, string sMessage);
        private DelegateFriendPictureData m_DelegateFriendPictureData;

        public delegate void DelegateReadFriendListEnd(bool _bStatus, string sMessage);
        private DelegateReadFriendListEnd m_DelegateReadFriendListEnd;

        public delegate void DelegateAppRequestFriend(List<string> _sListFriendId, string[] _sArrTo);

        static FbFriendManager m_FbFriendManager = null;
        private FbFriendManager()
        {
        }

        /// <summary>
        /// Pixel width and height requested for every profile picture; the Graph queries and the
        /// unauthenticated picture URL both use it.
        /// </summary>
        static int MERGE_WIDTH_AND_HEIGHT = 160;

        static int MERGE_INVITE_WIDTH_AND_HEIGHT;
        public enum EFbDataType
        {
            PERSONAL,
            GAME_FRIEND,
            INVITE_FRIEND,
        }

        private static string MY_FB_ID = null;

        private void HideUnityWindow(bool bIsShown)
        {
        }

        private void doLogin()
        {
            if (!FB.IsLoggedIn)
            {
                List<string> readPermissions = new List<string>();
                readPermissions.Add("public_profile");
                readPermissions.Add("email");
                readPermissions.Add("user_friends");

                FB.LogInWithReadPermissions(readPermissions, null);
            }
        }

        /// <summary>
        /// Created on first call and shared afterwards, so the cache, id lists and cursors are
        /// global to all callers.
        /// </summary>
        public static FbFriendManager getInstance()
        {
            if (m_FbFriendManager == null)
            {
                m_FbFriendManager = new FbFriendManager();
            }
            return m_FbFriendManager;
        }

        public void ReadFbInviteFriendList(int _iCount = 999)
        {
            // Paging runs on a coroutine host because each page must wait for the previous Graph
            // callback.
            CCoroutine.getInstance().RunStartCoroutine(AutoReadFbInviteFriendList(_iCount));
        }

        IEnumerator AutoReadFbInviteFriendList(int _iCount)
        {
            bool bFirst = true;
            while (true)
            {
                // The first request goes out immediately; each later one waits until SetAfter
                // clears the flag. SetAfter is only reached from ReadFbData when a list-end
                // listener is registered, so register one before reading lists.
                while (m_bRumInviteAfter && !bFirst)
                    yield return null;

                // An empty cursor after a page means the last page was read, so the coroutine ends
                // here.
                if (!bFirst && 0 == m_sInviteAfter.Length)
                    yield break;

                bFirst = false;
                m_bRumInviteAfter = true;

                // For example, count 999 and size 160 give
                // "me/invitable_friends?fields=name,id,picture.width(160).height(160)&limit=999",
                // with "&after=<cursor>" appended once a cursor is known.
                string sQuery = GetFbQuery(
                    "me/invitable_friends?fields=name,id,picture.width({1}).height({1})&limit={0}",
                    _iCount,
                    MERGE_WIDTH_AND_HEIGHT,
                    m_sInviteAfter
                    );

                FB.API(
                    sQuery,
                    HttpMethod.GET,
                    delegate (IGraphResult result)
                    {
                        if (VerificationIGraphResult("Invite Friend", result))
                        {
                            ReadFbData(result, FbFriendManager.EFbDataType.INVITE_FRIEND);
                        }
                    });

                // Unlike the game-friend loop, this one pauses half a second after each request
                // before checking the flag again.
                yield return new WaitForSeconds(0.5f);
            }
        }

        public void ReadFbGameFriendList(int _iCount = 5)
        {
            CCoroutine.getInstance().RunStartCoroutine(AutoReadFbGameFriendList(_iCount));
        }

        IEnumerator AutoReadFbGameFriendList(int _iCount)
        {
            bool bFirst = true;
            while (true)
            {
                while (m_bRumAfter && !bFirst)
                    yield return null;

                // As in the invite loop, an empty stored cursor after the first page stops paging.
                if (!bFirst && 0 == m_sAfter.Length)
                    yield break;

                bFirst = false;
                m_bRumAfter = true;

                string sQuery = GetFbQuery(
                    "me/friends?fields=name,id,picture.width({1}).height({1})&limit={0}",
                    _iCount,
                    MERGE_WIDTH_AND_HEIGHT,
                    m_sAfter
                );

                FB.API(
                    sQuery,
                    HttpMethod.GET,
                    delegate (IGraphResult result)
                    {
                        if (VerificationIGraphResult("Game Friend", result))
                        {
                            ReadFbData(result, FbFriendManager.EFbDataType.GAME_FRIEND);
                        }
                    });
            }
        }

        // facebook_id : "me" 는 이쪽 유저 자신, 이외는 페이스북 유저 아이디 이다.
        public void ReafFbPersonalData(string _sId = "me")
        {
            // With a session the profile comes from the Graph API; "me" is stored as PERSONAL and
            // any other id as GAME_FRIEND.
            if (FB.IsLoggedIn)
            {
                string sQuery = string.Format("{0}?fields=name,id,picture.width({1}).height({1})", _sId, MERGE_WIDTH_AND_HEIGHT);
                FbFriendManager.EFbDataType eFbDataType = _sId.Equals("me") ? FbFriendManager.EFbDataType.PERSONAL : FbFriendManager.EFbDataType.GAME_FRIEND;

                FB.API(
                    sQuery,
                    HttpMethod.GET,
                    delegate (IGraphResult result)
                    {
                        if (VerificationIGraphResult("Personal", result))
                        {
                            FbFriendData oFbFriendData = DeserializePersonalObject(
                                (result.ResultDictionary as Dictionary<string, object>),
                                eFbDataType
                                );

                            setFbFriendData(oFbFriendData);
                        }
                    });
            }
            else
            {
                // Without a session the entry has no name and uses the public picture URL built
                // from the id, e.g. id "42" gives ".../42/picture?width=160&height=160".
                FbFriendData oFbFriendData = new FbFriendData();
                oFbFriendData.eFbDataType = EFbDataType.GAME_FRIEND;
                oFbFriendData.sId = Convert.ToString(_sId);
                oFbFriendData.sUrl = string.Format("http://graph.facebook.com/{0}/picture?width={1}&height={1}", _sId, MERGE_WIDTH_AND_HEIGHT.ToString());

                setFbFriendData(oFbFriendData);
            }
        }

        public void AppRequest(
            DelegateAppRequestFriend _DelegateAppRequestFriend,
            string _sMessage,
            string[] _sArrTo,
            object[] _sArrFilters = null,
            string[] _sArrExcludeIds = null,
            System.Nullable<int> _iMaxRecipients = null,
            string _sData = "",
            string _sTitle = ""
        )
        {
            FB.AppRequest(
                _sMessage,
                _sArrTo,
                _sArrFilters,
                _sArrExcludeIds,
                _iMaxRecipients,
                _sData,
                _sTitle,
                delegate (IAppRequestResult result)
                {
                    List<string> sListFriendId = new List<string>();

                    // A null recipient list becomes empty, so the delegate always gets a list: the
                    // ids actually sent to, plus the ids originally asked for.
                    foreach (string sFriendId in result.To ?? new string[0])
                    {
                        sListFriendId.Add(sFriendId);
                    }
                    _DelegateAppRequestFriend(sListFriendId, _sArrTo);
                }
            );
        }

        public void AddDelegateFriendPictureData(FbFriendManager.DelegateFriendPictureData _DelegateFriendPictureData)
        {
            // Removing before adding keeps one subscription per handler even if it is added twice.
            m_DelegateFriendPictureData -= _DelegateFriendPictureData;
            m_DelegateFriendPictureData += _DelegateFriendPictureData;
        }

        public void removeDelegateFriendPictureData(FbFriendManager.DelegateFriendPictureData _DelegateFriendPictureData)
        {
            m_DelegateFriendPictureData -= _DelegateFriendPictureData;
        }

        public void AddDelegateReadFriendListEnd(FbFriendManager.DelegateReadFriendListEnd _DelegateReadFriendListEnd)
        {
            m_DelegateReadFriendListEnd -= _DelegateReadFriendListEnd;
            m_DelegateReadFriendListEnd += _DelegateReadFriendListEnd;
        }

        public void removeDelegateReadFriendListEnd(FbFriendManager.DelegateReadFriendListEnd _DelegateReadFriendListEnd)
        {
            m_DelegateReadFriendListEnd -= _DelegateReadFriendListEnd;
        }

        /// <summary>
        /// Returns an empty string for an unknown id, or the stored name, which is also empty for
        /// entries built without a session.
        /// </summary>
        public string GetFbName(string _sId)
        {
            string sName = string.Empty;
            FbFriendManager.FbFriendData oFbFriendData = null;

            if (GetFbFriendData(_sId, out oFbFriendData))
            {
                sName = oFbFriendData.sName;
            }

            return sName;
        }

        /// <summary>
        /// Three outcomes: a cached sprite is reported at once; a known entry with no sprite starts
        /// one download, guarded by bDownloadSprite; an unknown id fetches the profile, which calls
        /// back here through setFbFriendData.
        /// </summary>
        public void GetFbSprite(string _sId)
        {
            FbFriendManager.FbFriendData oFbFriendData = null;

            if (GetFbFriendData(_sId, out oFbFriendData))
            {
                if (null == oFbFriendData.FbSprite)
                {
                    if (!oFbFriendData.bDownloadSprite)
                    {
                        oFbFriendData.bDownloadSprite = true;
                        LoadPictureCoroutine(oFbFriendData.sUrl, oFbFriendData.sId);
                    }
                }
                else
                {
                    if (m_DelegateFriendPictureData != null)
                    {
                        m_DelegateFriendPictureData(oFbFriendData.eFbDataType, oFbFriendData.sId, oFbFriendData.sName, oFbFriendData.FbSprite, string.Empty);
                    }
                }
            }
            else
            {
                ReafFbPersonalData(_sId);
            }
        }

        public int GetFriendIdCount()
        {
            return m_sListFbFriendIdSort.Count;
        }

        /// <summary>
        /// An index past the end returns an empty string; a negative index is not checked and makes
        /// the List indexer throw.
        /// </summary>
        public string GetFriendId(int iPosition)
        {
            if (iPosition >= m_sListFbFriendIdSort.Count)
            {
                return string.Empty;
            }
            return m_sListFbFriendIdSort[iPosition];
        }

        public int GetInviteFriendIdCount()
        {
            return m_sListFbInviteFriendIdSort.Count;
        }

        public string GetInviteFriendId(int iPosition)
        {
            if (iPosition >= m_sListFbInviteFriendIdSort.Count)
            {
                return string.Empty;
            }
            return m_sListFbInviteFriendIdSort[iPosition];
        }

        /// <summary>
        /// With bClearList the entries and the id list are removed; without it only the sprites are
        /// dropped, so the next GetFbSprite downloads them again.
        /// </summary>
        public void ClearFbInviteFriendList(bool bClearList = true)
        {
            for (int iIndex = 0; iIndex < m_sListFbInviteFriendIdSort.Count; iIndex++)
            {
                ClearFbFriend(m_sListFbInviteFriendIdSort[iIndex], bClearList);
            }

            if (bClearList)
            {
                m_sListFbInviteFriendIdSort.Clear();
            }
        }

        /// <summary>
        /// Keeps every entry and id and only releases the sprites.
        /// </summary>
        public void ClearFbGameIdList()
        {
            for (int iIndex = 0; iIndex < m_sListFbFriendIdSort.Count; iIndex++)
            {
                ClearFbFriend(m_sListFbFriendIdSort[iIndex], false);
            }
        }

        public void ClearFbIdFriend(string _sId)
        {
            ClearFbFriend(_sId, false);
        }

        /// <summary>
        /// The sprite is dropped before an optional removal; for an unknown id nothing happens.
        /// </summary>
        public void ClearFbFriend(string _sId, bool bRemove)
        {
            FbFriendManager.FbFriendData oFbFriendData = null;

            if (GetFbFriendData(_sId, out oFbFriendData))
            {
                oFbFriendData.FbSprite = null;
                m_dictionaryFbFriendData[_sId] = oFbFriendData;
                if (bRemove)
                {
                    m_dictionaryFbFriendData.Remove(_sId);
                }
            }
        }

        /// <summary>
        /// A new id is cached and appended to the game-friend order, whatever its data type; a
        /// known id keeps its old entry, and either way the picture is then requested.
        /// </summary>
        private void setFbFriendData(FbFriendManager.FbFriendData frienddata)
        {
            if (!m_dictionaryFbFriendData.ContainsKey(frienddata.sId))
            {
                m_dictionaryFbFriendData.Add(frienddata.sId, frienddata);
                m_sListFbFriendIdSort.Add(frienddata.sId);
            }
            GetFbSprite(frienddata.sId);
        }

        private bool GetFbFriendData(string _sId, out FbFriendData _FbFriendData)
        {
            bool bStatus = false;

            if (m_dictionaryFbFriendData.ContainsKey(_sId))
            {
                _FbFriendData = m_dictionaryFbFriendData[_sId];
                bStatus = true;
            }
            else
            {
                _FbFriendData = null;
            }

            return bStatus;
        }

        /// <summary>
        /// The download is handed to CExcutionStatusManager rather than started as a coroutine
        /// here; a download error arrives at LoadPicture as a null texture.
        /// </summary>
        void LoadPictureCoroutine(string _url, string _sKey)
        {
            Utility.Data.CDownloadData oDownloadData = new Utility.Data.CDownloadData(_url, ThreadPriority.Low, false);
            oDownloadData._replyResult = delegate (Utility.Data.ADataConverterPackage<Utility.Data.CDownloadData.DataStructure, WWW>.Data data)
            {
                if (string.IsNullOrEmpty(data.m_sError))
                {
                    LoadPicture(data.m_result.m_www.texture, _sKey);
                }
                else
                {
                    LoadPicture(null, _sKey);
                }
            };

            Utility.Data.CExcutionStatusManager._Instance.addData(oDownloadData, Utility.Data.CExcutionStatusManager.ESceneType.OTHER);
        }

        void LoadPicture(Texture2D _Texture2D, string _sKey)
        {
            FbFriendManager.FbFriendData oFbFriendData = null;

            // A null texture or an id no longer cached leaves everything unchanged, including
            // bDownloadSprite.
            if (GetFbFriendData(_sKey, out oFbFriendData))
            {
                if (_Texture2D != null)
                {
                    string sMessage = string.Empty;
                    // The sprite covers the whole texture with its pivot at the bottom-left
                    // corner.
                    oFbFriendData.FbSprite = Sprite.Create(
                        _Texture2D,
                        new Rect(0f, 0f, _Texture2D.width, _Texture2D.height),
                        Vector2.zero
                    );
                    oFbFriendData.bDownloadSprite = false;

                    if (m_DelegateFriendPictureData != null)
                    {
                        m_DelegateFriendPictureData(oFbFriendData.eFbDataType, oFbFriendData.sId, oFbFriendData.sName, oFbFriendData.FbSprite, sMessage);
                    }
                }
            }
        }

        /// <summary>
        /// Claims the first free slot: [false, true, true] returns 1 and leaves [false, false,
        /// true]; all false returns -1.
        /// </summary>
        int JudgeArea(bool[] bArrArea)
        {
            int iArea = -1;

            for (int iOrder = 0; iOrder < bArrArea.Length; iOrder++)
            {
                if (bArrArea[iOrder])
                {
                    iArea = iOrder;
                    bArrArea[iOrder] = false;
                    break;
                }
            }

            return iArea;
        }

        /// <summary>
        /// Turns a slot index into pixel offsets in a grid iXCount slots wide: slot 5, size 160, 3
        /// across gives row 1, column 2, so (320, 160).
        /// </summary>
        Vector2 GetMergeCoordinate(int _iArea, int _iWidthAndHeight, int iXCount)
        {
            Vector2 vret = new Vector2(0f, 0f);
            int iY = _iArea / iXCount;
            int iX = _iArea - iXCount * iY;
            vret.x = iX * _iWidthAndHeight;
            vret.y = iY * _iWidthAndHeight;
            return vret;
        }

        /// <summary>
        /// {0} receives the count and {1} the size; the cursor is appended only when non-empty, so
        /// the first page is requested without one.
        /// </summary>
        string GetFbQuery(string _sQuery, int _iCount = 10, int _iWidthAndHeight = 50, string _sAfter = "")
        {
            string sQuery = string.Format(_sQuery, _iCount.ToString(), _iWidthAndHeight.ToString());

            if (!_sAfter.Equals(string.Empty))
            {
                sQuery += "&after=" + _sAfter;
            }

            return sQuery;
        }

        /// <summary>
        /// Checks run in order: null result, error text, cancelled, empty body; only a failure is
        /// sent to the list-end listeners, prefixed with the action name.
        /// </summary>
        bool VerificationIGraphResult(string _sAction, IGraphResult result)
        {
            bool bStatus = true;
            string sMessage = string.Empty;

            if (null == result)
            {
                sMessage = "FriendsCallBack Null Response";
                bStatus = false;
            }
            else if (!string.IsNullOrEmpty(result.Error))
            {
                sMessage = "FriendsCallBack Error : " + result.Error;
                bStatus = false;
            }
            else if (result.Cancelled)
            {
                sMessage = "FriendsCallBack Cancelled : " + result.RawResult;
                bStatus = false;
            }
            else if (string.IsNullOrEmpty(result.RawResult))
            {
                sMessage = "FriendsCallBack Empty Response";
                bStatus = false;
            }

            if (m_DelegateReadFriendListEnd != null && !bStatus)
            {
                m_DelegateReadFriendListEnd(bStatus, _sAction + "\n" + sMessage);
            }

            return bStatus;
        }

        void ReadFbData(IGraphResult result, FbFriendManager.EFbDataType _eFbDataType)
        {
            // Expects a "data" list in the response; each element is converted through
            // DeserializePersonalObject, and ids already cached are skipped.
            List<object> oListData = result.ResultDictionary["data"] as List<object>;
            FbFriendData oFbFriendData = null;

            for (int iIndex = 0; iIndex < oListData.Count; iIndex++)
            {
                oFbFriendData = DeserializePersonalObject(oListData[iIndex] as Dictionary<string, object>, _eFbDataType);

                if (!m_dictionaryFbFriendData.ContainsKey(oFbFriendData.sId))
                {
                    m_dictionaryFbFriendData.Add(oFbFriendData.sId, oFbFriendData);

                    // Only invite and game-friend pages add ids to a list; PERSONAL entries come
                    // in through setFbFriendData instead.
                    if (_eFbDataType == FbFriendManager.EFbDataType.INVITE_FRIEND)
                    {
                        m_sListFbInviteFriendIdSort.Add(oFbFriendData.sId);
                    }
                    else if (_eFbDataType == FbFriendManager.EFbDataType.GAME_FRIEND)
                    {
                        m_sListFbFriendIdSort.Add(oFbFriendData.sId);
                    }
                }
            }

            if (m_DelegateReadFriendListEnd != null)
            {
                // An empty page clears the cursor and reports false, which ends the matching
                // coroutine; otherwise the next cursor is stored and true is reported.
                if (oListData.Count == 0)
                {
                    SetAfter(_eFbDataType, string.Empty);
                    m_DelegateReadFriendListEnd(false, string.Empty);
                }
                else
                {
                    SetAfter(_eFbDataType, DeserializePictureAfterObject(result));
                    m_DelegateReadFriendListEnd(true, string.Empty);
                }
            }
        }

        /// <summary>
        /// Storing the cursor and clearing the flag together is what lets the waiting coroutine
        /// send its next request.
        /// </summary>
        private void SetAfter(FbFriendManager.EFbDataType _eFbDataType, string _sAfter)
        {
            if (_eFbDataType == FbFriendManager.EFbDataType.INVITE_FRIEND)
            {
                m_sInviteAfter = _sAfter;
                m_bRumInviteAfter = false;
            }
            else if (_eFbDataType == FbFriendManager.EFbDataType.GAME_FRIEND)
            {
                m_sAfter = _sAfter;
                m_bRumAfter = false;
            }
        }

        /// <summary>
        /// Needs "id", "name" and a nested "picture" object; a missing key throws
        /// KeyNotFoundException.
        /// </summary>
        private FbFriendData DeserializePersonalObject(Dictionary<string, object> _Dictionary, FbFriendManager.EFbDataType _eFbDataType)
        {
            FbFriendData oFbFriendData = new FbFriendData();
            oFbFriendData.eFbDataType = _eFbDataType;
            oFbFriendData.sId = Convert.ToString(_Dictionary["id"]);
            oFbFriendData.sName = Convert.ToString(_Dictionary["name"]);
            oFbFriendData.sUrl = DeserializePictureURLObject(_Dictionary);

            return oFbFriendData;
        }

        /// <summary>
        /// Follows picture → data → url in the Graph response, e.g.
        /// {"picture":{"data":{"url":"..."}}}.
        /// </summary>
        private string DeserializePictureURLObject(Dictionary<string, object> oData)
        {
            Dictionary<string, object> oPicture = oData["picture"] as Dictionary<string, object>;
            Dictionary<string, object> oPictureData = oPicture["data"] as Dictionary<string, object>;
            return Convert.ToString(oPictureData["url"]);
        }

        /// <summary>
        /// Reads paging → cursors → after; Convert.ToString turns a null cursor into an empty
        /// string, which the paging loops treat as the end.
        /// </summary>
        private string DeserializePictureAfterObject(IGraphResult result)
        {
            Dictionary<string, object> oPaging = result.ResultDictionary["paging"] as Dictionary<string, object>;
            Dictionary<string, object> oPagingCursors = oPaging["cursors"] as Dictionary<string, object>;
            return Convert.ToString(oPagingCursors["after"]);
        }

        /// <summary>
        /// Cached profile: id, name, picture URL, the Sprite once downloaded, which list type it
        /// came from, and whether a download is running.
        /// </summary>
        public class FbFriendData
        {
            string m_sId = string.Empty;

            string m_sName = string.Empty;

            string m_sUrl = string.Empty;

            Sprite m_FbSprite;

            FbFriendManager.EFbDataType m_eFbDataType;
            bool m_bDownloadSprite = false;

            /// <summary>
            /// Starts at -1, the same value JudgeArea returns when no slot is free.
            /// </summary>
            int m_iArea = -1;

            #region variable_accessor
            public string sId { get { return m_sId; } set { m_sId = value; } }
            public string sName { get { return m_sName; } set { m_sName = value; } }
            public string sUrl { get { return m_sUrl; } set { m_sUrl = value; } }
            public Sprite FbSprite { get { return m_FbSprite; } set { m_FbSprite = value; } }
            public FbFriendManager.EFbDataType eFbDataType { get { return m_eFbDataType; } set { m_eFbDataType = value; } }
            public bool bDownloadSprite { get { return m_bDownloadSprite; } set { m_bDownloadSprite = value; } }
            public int iArea { get { return m_iArea; } set { m_iArea = value; } }
            #endregion
        }
    }
}
