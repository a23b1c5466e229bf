/*
 * Sizes and fills the recycled friend rows for Mission_FriendsListDlg, putting two friends on each
 * row. SetDataList stores the dialog's list, works out the row count, initialises the
 * UIScrollOptimize on the same object and runs OnPostSetupItems. That call asks the dialog to lay
 * out the rows, then subscribes OnupdateItem to the scroller's item updates and sets the content
 * height. When a row scrolls into a new position, OnupdateItem rebinds it to its two friends.
 */
using UnityEngine;
using System.Collections.Generic;
using UITools;
using UnityEngine.Events;

namespace LobbyMap
{
    [RequireComponent( typeof( UIScrollOptimize ) )]
    public class Mission_FriendsScrollMgr : MonoBehaviour, IUIScrollSetup
    {
        public Mission_FriendsListDlg m_parentDlg = null;
        private List<Mission_FriendsListDlg.CFriendData> m_listFriendsInfo = null;
        private int NumRows = 0;
        /// <summary>
        /// Friends per row; OnupdateItem and Mission_FriendItem also use the literal 2.
        /// </summary>
        private int NumCloumns = 2;
        
        public void SetDataList( List<Mission_FriendsListDlg.CFriendData> list )
        {
            this.m_listFriendsInfo = list;
            // Rounds up, so 5 friends give 2 rows plus 1 for the remainder, 3 rows in total.
            this.NumRows = this.m_listFriendsInfo.Count / this.NumCloumns;
            
            if ( this.m_listFriendsInfo.Count % this.NumCloumns != 0 )
            {
                this.NumRows++;
            }
            UIScrollOptimize scriptUIScrollOptimize = base.GetComponent<UIScrollOptimize>();
            scriptUIScrollOptimize.Init();
            OnPostSetupItems();
        }

        #region IUIScrollSetup

        public void OnPostSetupItems()
        {
            if( null != this.m_parentDlg )
            {
                this.m_parentDlg.InitMenuItems();
            }
            // With no rows there is nothing to scroll, so no listener is added and the height is
            // left unchanged.
            if ( 0 == NumRows )
            {
                return;
            }
            UIScrollOptimize scriptUIScrollOptimize = base.GetComponent<UIScrollOptimize>();
            scriptUIScrollOptimize.onUpdateItem.AddListener( new UnityAction<int,GameObject>(this.OnupdateItem) );

            RectTransform rtf = base.GetComponent<RectTransform>();
            Vector2 size = rtf.sizeDelta;
            // Content height is one item size per row, e.g. 3 rows of 100 make 300.
            size.y = scriptUIScrollOptimize._fItemSize * NumRows;
            rtf.sizeDelta = size;
        }

        public void OnupdateItem( int iItemIdx, GameObject obj )
        {
            int iTargetIdx = 0;
            // Indices outside 0 to NumRows-1 hide the row and unlink its cards from their friend
            // data.
            if ( iItemIdx < 0 || iItemIdx >= NumRows )
            {
                obj.SetActive( false );
                Mission_FriendItem fitem = obj.GetComponent<Mission_FriendItem>();
                fitem.ClearCards();
                fitem.m_iCurrentItemNo = -1;
            }
            else
            {
                int iMoveIndex = 0;
                obj.SetActive( true );
                Mission_FriendItem fitem = obj.GetComponent<Mission_FriendItem>();
                fitem.ClearCards();
                // Row i shows friends 2i and 2i+1. For example, row 2 of 5 friends shows index 4
                // in slot 0 and closes slot 1.
                iTargetIdx = 2 * iItemIdx;
                for ( int j = 0; j < 2; j++ )
                {
                    iMoveIndex = iTargetIdx + j;
                    if ( iMoveIndex < this.m_listFriendsInfo.Count )
                    {
                        fitem.UpdateItem( j, this.m_listFriendsInfo[ iMoveIndex ] );
                    }
                    else
                    {
                        fitem.Close( j );
                    }
                }
                fitem.m_iCurrentItemNo = iItemIdx;
            }
        }
        #endregion
    }
}
