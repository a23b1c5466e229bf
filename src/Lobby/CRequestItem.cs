using UnityEngine;
using UnityEngine.UI;
using Lobby;

namespace Lobby
{
    public class CRequestItem : MonoBehaviour
    {
        public Image m_imageHead;
        public Text m_textMsg;
        public Button m_btnOk;
        public Button m_btnNo;
        public Button m_btnCancel;
        public Button m_btnHead;
        [HideInInspector]
        public string m_sID;
        public int m_iCurrentItemIdx;

        public void setBtnStatus(Friend.CFriendInfo friendInfo)
        {
            if(friendInfo._eType == Friend.E_FRIEND_INFO_TYPE.TYPE_INVITED)
            {
                m_btnOk.gameObject.SetActive(false);
                m_btnNo.gameObject.SetActive(false);
                m_btnCancel.gameObject.SetActive(true);
            }
            else
            {
                m_btnOk.gameObject.SetActive(true);
                m_btnNo.gameObject.SetActive(true);
                m_btnCancel.gameObject.SetActive(false);
            }
        }
    }
}   // namespace Lobby
