/*
 * Builds one list row of two CFriendsItem slots, created from a prefab in Awake; CFriendScrollMgr
 * sets m_iCurrentBarIdx and fills the slots.
 */
using UnityEngine;
using UnityEngine.UI;
using common;
using Friend;
using UITools;

namespace Lobby
{
    /// <summary>
    /// 綁在Friends群組prefabs(MIT用)
    /// </summary>
    public class CFriendsGroupItem : MonoBehaviour
    {
        [SerializeField]
        private GameObject m_prefabFriendItem;//好友item

        [HideInInspector]
        public CFriendsItem[] m_aryItem;//2個
        /// <summary>
        /// The row index this object currently shows; refreshDraw redraws the row at this value.
        /// </summary>
        public int m_iCurrentBarIdx;//目前所在行數

        private void Awake()
        {
            m_aryItem = new CFriendsItem[2];
            for (int i = 0; i < 2; i++)
            {
                m_aryItem[i] = Instantiate(m_prefabFriendItem, transform).GetComponent<CFriendsItem>();
                m_aryItem[i].transform.localScale = Vector3.one;
                Vector3 newPos = Vector3.zero;
                // The slots sit side by side: slot 0 at x 0 and slot 1 one item width to the
                // right.
                newPos.x = m_aryItem[i].gameObject.GetComponent<RectTransform>().rect.width * i;
                m_aryItem[i].gameObject.GetComponent<RectTransform>().localPosition = newPos;
                m_aryItem[i].gameObject.name = "friendItem_" + i;
            }
        }
    }
}
