/*
 * Unity component that holds the UI references and identifiers for one mail request row, with a
 * helper that toggles its OK and NO buttons as a pair.
 */
using Friend;
using UnityEngine;
using UnityEngine.UI;

namespace Mail {
    public class CMailRequestItem : MonoBehaviour {
        public Button m_btnOK;
        public Button m_btnNO;
        public Text m_text;
        public Text m_tDeadLine;
        public Button m_btnHead;
        public int m_iCurrentItemNo;
        public int m_iTagNo;
        public string m_sID;

        /// <summary>
        /// Passing true hides both buttons and false shows them; a button left unassigned is
        /// skipped.
        /// </summary>
        void setRewardButton(bool _bReward) {
            if (null != m_btnOK)
                m_btnOK.gameObject.SetActive(!_bReward);

            if (null != m_btnNO) {
                m_btnNO.gameObject.SetActive(!_bReward);
            }
        }
    }
}
