/*
 * Holds the UI references for one invite slot, plus the friend id and data index that
 * CInviteFBScrollMgr assigns when drawing it.
 */
using UnityEngine;
using UnityEngine.UI;
using UITools;

namespace Lobby
{
    /// <summary>
    /// 綁在邀請好友之Facebook朋友item(單一物件資料)
    /// </summary>
    public class CInviteFBItem : MonoBehaviour
    {
        public Image m_imageHead;
        public Text m_textNickName;
        public Toggle m_toggleGift;
        [HideInInspector]
        public string m_sID;
        [HideInInspector]
        public int m_iCurrentItemIdx;
    }
}
