/*
 * Builds one invite row of six CInviteFBItem slots from a prefab, laid out in a line centred on
 * the row.
 */
using UnityEngine;
using UITools;

namespace Lobby
{
    /// <summary>
    /// 綁在邀請好友之Facebook/Friends群組prefabs(MIT用)
    /// </summary>
    public class CInviteGroupItem : MonoBehaviour
    {
        public GameObject m_prefabFBItem;//fb好友item
        [HideInInspector]
        public CInviteFBItem[] m_aryItem;//6個
        [HideInInspector]
        public int m_iCurrentBarIdx;//目前所在行數

        private void Awake()
        {
            m_aryItem = new CInviteFBItem[6];
            for (int i = 0; i < 6; i++)
            {
                m_aryItem[i] = Instantiate(m_prefabFBItem, transform).GetComponent<CInviteFBItem>();
                m_aryItem[i].transform.localScale = Vector3.one;
                Vector3 newPos = Vector3.zero;
                // Slots are 124 units apart starting at -310, giving x = -310, -186, -62, 62, 186,
                // 310, symmetric around the row's centre.
                newPos.x = -310 + i * 124;
                m_aryItem[i].gameObject.GetComponent<RectTransform>().localPosition = newPos;
                m_aryItem[i].gameObject.name = "FBItem_" + i;
            }
        }
    }
}
