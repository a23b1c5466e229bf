/*
 * Holds one scroll row of two friend cards for the mission friend list and forwards each call to
 * the card at slot 0 or 1. Mission_FriendsListDlg and Mission_FriendsScrollMgr fill, hide and
 * recycle rows through these methods, and the toggle callback given here is passed on to both
 * cards.
 */
using UnityEngine;
using UnityEngine.UI;
using Lobby;

namespace LobbyMap
{
    public class Mission_FriendItem : MonoBehaviour
    {
        /// <summary>
        /// Row index this object is showing, set by Mission_FriendsScrollMgr.OnupdateItem; -1 means
        /// the row is out of range and hidden.
        /// </summary>
        public int m_iCurrentItemNo = -1;
        public delegate void ToggleValueChangeed(bool bValue, Mission_FriendCard fCard);
        public ToggleValueChangeed onToggleValueChangeed = null;
        /// <summary>
        /// Two slots; every loop here runs over indices 0 and 1, so both entries have to be
        /// assigned before any method is called.
        /// </summary>
        public Mission_FriendCard[] scriptFriendsCards = new Mission_FriendCard[2]; 

        public void SetCallBack( ToggleValueChangeed toggleValueChangeed )
        {
            this.onToggleValueChangeed = toggleValueChangeed;

            // The same callback, including null, goes to both cards.
            for( int i = 0; i < 2; i++ )
            {
                scriptFriendsCards[ i ].SetCallBack( toggleValueChangeed );
            }
        }

        public void UpdateItem( int id, Sprite spriteImage, string strName, bool bJoin )
        {
            scriptFriendsCards[id].Init( spriteImage, strName, bJoin );
        }

        public void UpdateItem( int id, Mission_FriendsListDlg.CFriendData friendData )
        {
            this.scriptFriendsCards[ id ].gameObject.SetActive( true );
            this.scriptFriendsCards[ id ].Init( friendData );
        }

        public void Close( int id )
        {
            // Only hides the card and keeps its data, unlike Release.
            this.scriptFriendsCards[ id ].gameObject.SetActive( false );
        }

        public void Release( int id )
        {
            this.scriptFriendsCards[ id ].gameObject.SetActive( false );
            this.scriptFriendsCards[id].Release();
        }

        /// <summary>
        /// Drops the link from each card's friend data back to this card, so a later picture update
        /// for that friend no longer reaches a card that is being reused. Cards with no data are
        /// skipped.
        /// </summary>
        public void ClearCards()
        {
            for( int i = 0; i < 2; i++ )
            {
                if ( null != scriptFriendsCards[ i ].m_FriendData )
                {
                    scriptFriendsCards[ i ].m_FriendData.ShowItem = null;
                }
            }
        }
    }
}
