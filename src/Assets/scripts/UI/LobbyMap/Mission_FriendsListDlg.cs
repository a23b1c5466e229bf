/*
 * Builds and shows the dialog for choosing friends to receive mission tickets, then sends the
 * chosen IDs to the lobby map message center. run unregisters and re-registers the picture
 * callback, fills m_listFriendsInfo from the friends manager minus those already in the parent's
 * message, and hands the list to the scroll manager, which calls back into InitMenuItems to lay
 * out the pooled rows. Card toggles come back through onToggleValueChangeed, which recounts the
 * selection and enables the send button. close unregisters the callback and clears and hides every
 * row.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using Lobby;

namespace LobbyMap
{
    public class Mission_FriendsListDlg : AbstractDialog
    {
        public Button btnSend = null;
        public Sprite DefaultSprite = null;                             // Default picture
        [SerializeField]
        private RectTransform m_rtfContent = null;                      // about scroll function
        [SerializeField]
        private Transform m_DlgWindow = null;                           // dialog
        [SerializeField]
        private Text m_txtInfo = null;                                  // Information Text , ex. current sending ticket

        public Mission_FriendsScrollMgr scriptFriendsScrollMgr = null;
        public UITools.UIScrollOptimize scriptUIScrollOptimize = null;
        private CLobbyMissionCanvas m_scriptParent = null;

        /// <summary>
        /// One entry per selectable friend, sorted by SetAllItems; the scroll manager holds this
        /// same list, so rows read its entries directly.
        /// </summary>
        private List<CFriendData> m_listFriendsInfo = new List<CFriendData>();
        /// <summary>
        /// Number of entries whose bJoin flag is set, recomputed on every toggle.
        /// </summary>
        private int m_iNumSelectedFriends = 0;
        //ticket information
        private int m_iNumOfTotalTickets = 0;
        
        public int _iNumOfTotalTickets
        {
            get{ return m_iNumOfTotalTickets; }
            set{ m_iNumOfTotalTickets = value; }
        }
        
        /// <summary>
        /// Looks up CLobbyMissionCanvas on the parent transform the first time it is read and
        /// caches it.
        /// </summary>
        private CLobbyMissionCanvas _scriptParent
        {
            get
            {
                if ( null == this.m_scriptParent )
                {
                    this.m_scriptParent = this.gameObject.transform.parent.GetComponent<CLobbyMissionCanvas>();
                }
                return this.m_scriptParent;
            }
        }

        /// <summary>
        /// Display and selection state for one friend; bJoin marks it as chosen for sending, and
        /// ShowItem is the card currently linked to it, cleared when its row is recycled.
        /// </summary>
        public class CFriendData
        {
            public string m_sPicAccount = string.Empty;                // picture id
            public string m_sNickName = string.Empty;                   // Nick name
            public string m_sID = string.Empty;                         // ID for the ticket
            public Friend.CFriendInfo Info = null;
            public bool bJoin = false;
            public Sprite spriteHead = null;
            public Mission_FriendCard ShowItem = null;

            public bool m_bOnline = false;
            public int m_iDay = 0;
        }

        /// <summary>
        /// Rebuilds the list from the friends manager, skipping any friend whose ID appears in the
        /// parent's m_sArrFriendList, and resets the selection count. Each new entry starts with
        /// the default head sprite until a picture arrives.
        /// </summary>
        public void SetAllItems()
        {
            CFriendData newFriendData = null;
            Dictionary<string,Friend.CFriendInfo> playFriendsList = CGameMgr._instacne._friendsMgr.m_dictFriendsList;
            Friend.CFriendInfo friendsInfo = null;
            int iMissonLength = 0;
            string[] sArrFriendID = _scriptParent.m_LobbyMessage.m_sArrFriendList;
            // Set when the current friend is found in the array; such a friend gets no entry.
            bool bFlag = false;

            // チーム募集に参加している友人一覧
            if ( null != sArrFriendID )
            {
                iMissonLength = sArrFriendID.Length;     
            }

            this.m_listFriendsInfo.Clear();
            this.m_iNumSelectedFriends = 0;
            // チームに参加しない友人一覧 Team with players to join the NO
            foreach ( KeyValuePair<string,Friend.CFriendInfo> pair in playFriendsList )
            {
                bFlag = false;
                friendsInfo = pair.Value;

                for ( int i = 0; i < iMissonLength; ++i )
                {
                    if ( friendsInfo._sID == sArrFriendID[ i ] )  // Already participating in the friends is not possible in this list.
                    {
                        bFlag = true;
                        break;
                    }
                }

                if ( bFlag == false )
                {
                    newFriendData = new CFriendData();
                    newFriendData.m_sPicAccount = friendsInfo.m_account._sPictureID;
                    newFriendData.m_sNickName = friendsInfo._sNickName;
                    newFriendData.m_sID = friendsInfo._sID;
                    newFriendData.Info = friendsInfo;
                    newFriendData.m_iDay = friendsInfo._byteOnlineStatus;
                    newFriendData.m_bOnline = friendsInfo._bOnline;

                    newFriendData.spriteHead = CPublicUseResource.getDefaultHead();

                    this.m_listFriendsInfo.Add( newFriendData );

                }
            }

            // Online friends come before offline ones; online friends compare equal, and offline
            // friends are ordered by ascending m_iDay, so offline entries with m_iDay 3 and 1 end
            // up as 1 then 3. Ties return 0, so their relative order is not guaranteed.
            m_listFriendsInfo.Sort( ( x, y ) =>
            {
                if ( x.m_bOnline == y.m_bOnline )
                {
                    if ( x.m_bOnline == true )
                    {
                        return 0;
                    }
                    else
                    {
                        if( x.m_iDay > y.m_iDay )
                        {
                            return 1;
                        }
                        else if( x.m_iDay < y.m_iDay )
                        {
                            return -1;
                        }
                        else
                        {
                            return 0;
                        }
                    }
                }

                if( x.m_bOnline == true && y.m_bOnline == false )
                {
                    return -1;
                }

                if( x.m_bOnline == false && y.m_bOnline == true )
                {
                    return 1;
                }

                return 0;
            } );

            // Clears the parent's message once its friend array has been read, so each showing
            // consumes it.
            _scriptParent.m_LobbyMessage = null;
        }

        void Awake()
        {
        }
        // Use this for initialization
        void Start()
        {
            if ( null != this.btnSend )
            {
                this.btnSend.onClick.AddListener( () =>
                {
                    SendMessage();
                } );
            }
        }

        //指定したプレイヤーの画像(友人では)を返して
        public void DelegateFriendPictureData( Utility.FbFriendManager.EFbDataType _eFbDataType
                                                , string _sId
                                                , string _sName
                                                  , Sprite _Sprite
                                                    , string sMessage )
        {
            // Registered with FbFriendManager in run. Finds the first entry whose picture account
            // matches _sId and updates only that one.
            if ( null != this.m_listFriendsInfo
                && this.m_listFriendsInfo.Count > 0 )
            {
                int iListItemCount = this.m_listFriendsInfo.Count;
                CFriendData friendData = null;

                for ( int i = 0; i < iListItemCount; ++i )
                {
                    friendData = this.m_listFriendsInfo[ i ];

                    if ( null != friendData &&
                        friendData.m_sPicAccount == _sId )
                    {
                        if ( null != _Sprite )
                        {
                            friendData.spriteHead = _Sprite;
                        }
                        else
                        {
                            // A missing sprite falls back to DefaultSprite rather than keeping the
                            // previous head.
                            friendData.spriteHead = this.DefaultSprite;
                        }

                        // A null or empty name keeps the existing nickname.
                        if ( null != _sName &&
                            string.Empty != _sName )
                        {
                            friendData.m_sNickName = _sName;
                        }

                        // ShowItem is null when no card is linked to this friend, such as after
                        // its row was cleared, so the card cannot be refreshed; the case is
                        // reported with the ID and name.
                        if ( null != friendData.ShowItem )
                        {
                            friendData.ShowItem.UpdateData( friendData );
                        }
                        else
                        {
                            MainService.sendScoreErrorToGoogle( "Error!! Object friendData.ShowItem is null, ID: " + _sId + ", Name: " + _sName, string.Empty );
                        }
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Lays out every pooled row in m_listFriendsInfo order, two friends per row. Each row is
        /// taken from the head of the linked list and re-added at the tail, so after the loop the
        /// list is back in its starting order. For example, with 3 friends and 2 rows, row 0 shows
        /// friends 0 and 1, while row 1 shows friend 2 and closes slot 1.
        /// </summary>
        public void InitMenuItems()
        {
            LinkedList<RectTransform> itemList = this.scriptUIScrollOptimize.m_listItem;
            int iCloumnNum = 0;
            int iSocialItemNo = 0;
            int iTotalFriendsNum = this.m_listFriendsInfo.Count;
            CFriendData friendData = null;
            bool bChanged = false;
            
            // チームに参加できる友人は一人もいないなら、招待できないように
            btnSend.interactable = false;
             
			// 現在の招待枚数を表示する
            m_txtInfo.text = string.Format( CMessageLibrary.GetSystemMsg( 1219 ), m_iNumOfTotalTickets );
            
            {
                Mission_FriendItem fi = null;
                RectTransform UInode = null;

                iCloumnNum = itemList.Count;
                //Move position
                for ( int i = 0; i < iCloumnNum; ++i )
                {
                    UInode = itemList.First.Value;
                    fi = UInode.gameObject.GetComponent<Mission_FriendItem>();
                    // Each row passes toggles back to this dialog.
                    fi.SetCallBack( onToggleValueChangeed );
                    fi.gameObject.SetActive( true );
                    //Position
                    UInode.anchoredPosition =
                            this.scriptUIScrollOptimize.m_eDirection == UITools.UIScrollOptimize.EDirection.Vertical
                                ? new Vector2( 0, -this.scriptUIScrollOptimize._fItemSize * i )
                                : new Vector2( this.scriptUIScrollOptimize._fItemSize * i, 0 );

                    bChanged = false;
                    for ( int j = 0; j < 2; j++ )
                    {
                        if ( iSocialItemNo < iTotalFriendsNum )
                        {
                            friendData = this.m_listFriendsInfo[ iSocialItemNo ];
                            fi.UpdateItem( j, friendData );
                            friendData.Info.getHeadDownload();
                            bChanged = true;
                        }
                        else
                        {
                            fi.Close( j );
                        }
                        // Advances even for closed slots, so row i always covers indices 2i and
                        // 2i+1.
                        iSocialItemNo++;
                    }
                    // A row with no friend in either slot is hidden.
                    if ( false == bChanged )
                    {
                        fi.gameObject.SetActive( false );
                    }

                    itemList.RemoveFirst();
                    itemList.AddLast( UInode );
                }

            }
        }

        // this function is real-time update. When Tickets which you want to send are added ( means, when button do not interactable ) call this function
        private void onToggleValueChangeed( bool bValue, Mission_FriendCard fCard = null )
        {
            // Counts bJoin across the whole list instead of adjusting by bValue, so the count
            // reflects every card's current flag.
            m_iNumSelectedFriends = 0;                              //何人目か
            for ( int i = 0; i < this.m_listFriendsInfo.Count; ++i )
            {
                if( this.m_listFriendsInfo[ i ].bJoin == true )
                {
                    m_iNumSelectedFriends++;
                }
            }

            // If more friends are selected than the parent's _iNumTargetTicket allows, the card
            // that fired the toggle is told it cannot change.
            if( this.m_scriptParent._iNumTargetTicket < this.m_iNumSelectedFriends )//System error. the number which can be sent is smaller than what CGameMgr has.
            {
                fCard.CanNotChange();
            }

            // The send button is enabled only while at least one friend is selected.
            if( m_iNumSelectedFriends <= 0 )
            {
                m_iNumSelectedFriends = 0;
                btnSend.interactable = false;
            }

            if ( m_iNumSelectedFriends > 0 )
            {
                btnSend.interactable = true;
            }
        }

        /// <summary>
        /// Joins the IDs of all selected friends with commas, e.g. "a,b,c", or an empty string if
        /// none are selected. It then sends them, closes the parent, plays a click and shows a
        /// message box.
        /// </summary>
        private void SendMessage()
        {
            string friendIDs = string.Empty;     //要素数0の文字
            int iListProgressCounter = 0;
            for ( int i = 0; i < m_listFriendsInfo.Count; i++ )
            {
                if ( m_listFriendsInfo[ i ].bJoin == true )
                {
                    // A comma is written before every ID except the first, so there is no leading
                    // or trailing comma.
                    if ( iListProgressCounter > 0 )  //１つ目は追加しない
                    {
                        friendIDs += ",";
                    }

                    friendIDs += m_listFriendsInfo[ i ].m_sID;
                    ++iListProgressCounter;
                }
            }

            // server must call these command
            _scriptParent._LobbyMapMessageCenter.SendLobbyMapMessage( eCommandType.UNLOCK_AND_SEND_FRIENDS_LIST
                                                                      , friendIDs );
            _scriptParent.Close( false );
            CPublicSoundPlayMgr.playSound( CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON );
            
            UIMsgBox.Show( CMessageLibrary.GetSystemMsg( 1108 ), string.Empty );
        }

        void OnDestroy()
        {
            RemoveDelegate();
        }

        /// <summary>
        /// Also called at the start of run, so opening the dialog again does not register the
        /// picture callback twice.
        /// </summary>
        private void RemoveDelegate()
        {
            Utility.FbFriendManager.getInstance().removeDelegateFriendPictureData( this.DelegateFriendPictureData );
        }


        #region IDialog

        public override void load()
        {
        }

        /// <summary>
        /// SetAllItems must run before SetDataList, because the scroll manager reads the list it
        /// builds and sizes its rows from it.
        /// </summary>
        public override void run()
        {
            this.RemoveDelegate();
            Utility.FbFriendManager.getInstance().AddDelegateFriendPictureData( this.DelegateFriendPictureData );

            this.gameObject.SetActive( true );
            this.SetAllItems();

            if( this.m_rtfContent != null )
            {
                // Scrolls the content back to the top before the pooled rows are reset.
                this.m_rtfContent.anchoredPosition = new Vector2( 0, 0 );
                this.scriptUIScrollOptimize.Init();
            }

            if ( null != this.scriptFriendsScrollMgr )
            {
                this.scriptFriendsScrollMgr.SetDataList( this.m_listFriendsInfo );
            }

            // The dialog manager uses _tfDialog as the window to show.
            this._tfDialog = this.m_DlgWindow;
            DialogMgr.ShowDlg( this );
        }

        /// <summary>
        /// Deactivates the dialog, stops picture updates and closes the parent's background. Every
        /// pooled row then loses its callback and is hidden, with both cards closed.
        /// </summary>
        public override void close()
        {
            this.gameObject.SetActive( false );
            RemoveDelegate();

            _scriptParent.CloseBG();

            LinkedList<RectTransform> itemList = this.scriptUIScrollOptimize.m_listItem;
            Mission_FriendItem fi = null;
            foreach ( RectTransform UInode in itemList )
            {
                fi = UInode.gameObject.GetComponent<Mission_FriendItem>();
                fi.SetCallBack( null );
                fi.gameObject.SetActive( false );
                for( int j = 0; j < 2; j++ )
                {
                    fi.Close( j );
                }
            }
        }

        public override void destroyImmediate()
        {
            this.close();
        }

        #endregion

    }
}
