/*
 * Holds one mail entry's friend data, sender ID and head sprite.
 */
using DataDefine;
using Managements.RXMessageBox;
using Friend;
using UITools;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Mail
{
    /// <summary>
    /// 公告封包
    /// </summary>
    public class CPostItemInfo
    {
		public CFriendInfo m_friendInfo;
        public string m_sID = string.Empty;
        public Sprite m_spriteHead;
		
		public CPostItemInfo(CFriendInfo info)
        {
            // Stores a new CFriendInfo built from the argument rather than the caller's own
            // object.
            m_friendInfo = new CFriendInfo(info);
        }
    }
}
