/*
 * Shows one friend entry in a mission friend list: head sprite, nickname, online icon, last-online
 * text and a join toggle. Init binds the card to a CFriendData and sets the data's ShowItem back
 * to the card, and Release clears that link before the card is reused. Toggle changes go through
 * ChangeValue into the bound data's bJoin and then to the callback stored by SetCallBack.
 */
using UnityEngine;
using UnityEngine.UI;
using Lobby;

namespace LobbyMap
{
    public class Mission_FriendCard : MonoBehaviour
    {
        [SerializeField]
        Image imgHead = null;
        [SerializeField]
        Text txtName = null;
        [SerializeField]
        Toggle toggleJoin = null;
        [SerializeField]
        Image m_imgOnLine = null;
        [SerializeField]
        Text m_textLastTime = null;
        [SerializeField]
        Sprite[] m_spriteArrOnlineStatus = null;
        public Mission_FriendsListDlg.CFriendData m_FriendData = null;
        public Mission_FriendItem.ToggleValueChangeed onToggleValueChangeed = null;

        public void SetCallBack( Mission_FriendItem.ToggleValueChangeed toggleValueChangeed )
        {
            this.onToggleValueChangeed = toggleValueChangeed;
        }
        // Use this for initialization
        void Start()
        {
            // The listener is only added here, so isOn changes made before Start do not reach
            // ChangeValue.
            this.toggleJoin.onValueChanged.AddListener( ( bool bo ) =>
            {
                ChangeValue( bo );
            } );
        }

        /// <summary>
        /// This overload does not bind m_FriendData, so later toggle changes skip the data and only
        /// reach the callback.
        /// </summary>
        public void Init( Sprite spriteHead, string strName, bool bJoin, bool bOnline = false )
        {
            if ( null != this.imgHead )
            {
                this.imgHead.sprite = spriteHead;
            }

            if ( null != this.txtName )
            {
                this.txtName.text = strName;
            }

            if ( null != this.toggleJoin )
            {
                this.toggleJoin.isOn = bJoin;
            }

            if( null != this.m_imgOnLine )
            {
                if( true == bOnline )
                {
                    this.m_imgOnLine.sprite = m_spriteArrOnlineStatus[0];
                }
                else
                {
                    this.m_imgOnLine.sprite = m_spriteArrOnlineStatus[1];
                }
            }
        }
        
        public void Release()
        {
            if( null != m_FriendData )
            {
                // The back-reference is cleared first so the data no longer points at a card that
                // may be reused.
                m_FriendData.ShowItem = null;
                m_FriendData = null;
            }

            if ( null != this.toggleJoin )
            {
                // This runs after m_FriendData is cleared, so the resulting ChangeValue call
                // leaves the old data's bJoin unchanged and only notifies the callback.
                this.toggleJoin.isOn = false;
            }
        }

        public void Init( Mission_FriendsListDlg.CFriendData friendData )
        {
            this.m_FriendData = friendData;
            friendData.ShowItem = this;
            UpdateData( friendData );
            // The toggle is set after binding, so a change event writes the same bJoin back and
            // also notifies the callback.
            if ( null != this.toggleJoin )
            {
                this.toggleJoin.isOn = friendData.bJoin;
            }
        }

        public void UpdateData( Mission_FriendsListDlg.CFriendData friendData )
        {
            if ( null != this.imgHead )
            {
                this.imgHead.sprite = friendData.spriteHead;
            }

            if ( null != this.txtName )
            {
                this.txtName.text = friendData.m_sNickName;
            }

            if( null != this.m_imgOnLine )
            {
                if( true == friendData.m_bOnline )
                {
                    this.m_imgOnLine.sprite = m_spriteArrOnlineStatus[0];
                }
                else
                {
                    this.m_imgOnLine.sprite = m_spriteArrOnlineStatus[1];
                }
            }
            // The null check happens here because setLastOnlineTime does not check m_textLastTime
            // itself.
            if ( null != this.m_textLastTime )
            {
                setLastOnlineTime( friendData.m_iDay );
            }
        }

        public bool isJoin()
        {
            // Reads the toggle rather than m_FriendData.bJoin; ChangeValue keeps the two in step
            // while data is bound.
            return this.toggleJoin.isOn;
        }

        void ChangeValue( bool value )
        {
            if ( null != this.m_FriendData )
            {
                this.m_FriendData.bJoin = value;
            }
            if ( null != this.onToggleValueChangeed )
            {
                this.onToggleValueChangeed( value, this );
            }
        }

        //不能变更
        public void CanNotChange()
        {
            // Needs a bound m_FriendData. Turning the toggle off then fires ChangeValue, which
            // writes false again and invokes the callback.
            m_FriendData.bJoin = false;
            this.toggleJoin.isOn = false;
        }

        public void setLastOnlineTime( int iDay )
        {
            // 255 hides the text. Any other value, such as 3, shows the text returned by
            // CPublicOnlineShow.getLastOnlineTime(3).
            if( iDay == 255 )
            {
                m_textLastTime.gameObject.SetActive( false );
                return;
            }
            else
            {
                m_textLastTime.gameObject.SetActive( true );
                m_textLastTime.text = CPublicOnlineShow.getLastOnlineTime( iDay );
                return;
            }
        }
    }
}
