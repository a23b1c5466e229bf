/*
 * Lets the player rename themselves from a lobby label. Clicking OK enables and focuses the input
 * field; when Login.CLoginMainProcess._bInstantlyLogin is set, a confirmation box comes first.
 * Finishing the edit trims the text and validates it. It then either restores the last accepted
 * name or sends the new one and shows a loading indicator. m_sLastNickName holds the accepted name
 * and only changes through setNickName, so a sent name is not kept as the comparison value until
 * that is called. restStatus returns the widgets to idle, with the OK button visible only while
 * setInputFiledEnable has allowed editing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Text.RegularExpressions;

namespace Lobby
{
    public class CInputFieldNickNameMgr : MonoBehaviour
    {
        [SerializeField]
        private InputField m_inputField;
        [SerializeField]
        private Button m_btnOk;
        [SerializeField]
        private Text m_textNickName;
        private static int CHAR_LIMIT;
        private string m_sLastNickName = string.Empty;
        private bool m_bEnableInputField = false;
        /// <summary>
        /// Listeners are added once here, and restStatus then disables the input field, so text can
        /// only be edited after OK is clicked.
        /// </summary>
        void Awake()
        {
            m_inputField.onEndEdit.AddListener(OnInputFiledEditEnd);
            m_btnOk.onClick.AddListener(OnClickOk);            
            restStatus();
        }

        /// <summary>
        /// Every displayed name passes through CTextCalculator.getTextLimit together with the
        /// label, so the field text may differ from the stored m_sLastNickName.
        /// </summary>
        void setShowNickName(string sNickName)
        {
            m_inputField.text = CTextCalculator.getTextLimit(sNickName, m_textNickName);
        }

        void OnInputFiledEditEnd(string s)
        {
            s = s.Trim();
            bool bSend = true;
            // Re-entering the current name sends nothing and shows no message, while an invalid
            // name is rejected after isNickNameOk has shown its own message box.
            if (s == m_sLastNickName)
            {               
                bSend = false;                             
            }
            else if (!isNickNameOk(s))
            {
                bSend = false;
            }


            if (!bSend)
            {
                setShowNickName(m_sLastNickName);
                restStatus();
                return;
            }

            setShowNickName(s);
            // The field stays disabled and the OK button non-interactable after sending, so no new
            // edit can start until setNickName, setLastNickName or setInputFiledEnable resets
            // them.
            m_inputField.enabled = false;
            sendChangeNickName(s);
        }

        void restStatus()
        {
            m_inputField.enabled = false;
            m_btnOk.interactable = true;
            m_btnOk.gameObject.SetActive(m_bEnableInputField);
        }

        void startEditNickName(GameObject obj)
        {
            m_btnOk.interactable = false;
            m_inputField.enabled = true;
            m_inputField.interactable = true;
            m_inputField.text = m_sLastNickName;
            m_inputField.Select();
        }

        void OnClickOk()
        {
            if (Login.CLoginMainProcess._bInstantlyLogin)
            {
                string strtext = CMessageLibrary.GetSystemMsg(1106);

                UIMsgBox.Show(strtext, "", () => { startEditNickName(null); }, null, UIMsgBox.EMsgBoxType.MsgBoxType_OkCancel);
            }
            else
            {
                startEditNickName(null);
            }
        }

        void sendChangeNickName(string sChangeNickName)
        {
            byte[] Bary = new byte[2] { 10, 8 }, Bgame = CGameProcessor._dessage.se(sChangeNickName);
            Bary = CGameProcessor._dessage.sd(new byte[][] { Bary, Bgame });
            bool bFB = XMain.sendMessage(Bary);
            UILoading.ShowSimple();
        }

        /// <summary>
        /// Sums the encoded byte count of each character under Encoding.Default, so characters that
        /// encode to several bytes weigh more than their string length; isNickNameOk compares the
        /// total against 60.
        /// </summary>
        static int getCharCount(string a_string)
        {
            int iCharCount = 0;

            for (int i = 0; i < a_string.Length; i++)
            {
                string temp = a_string.Substring(i, 1);

                int charDcm = System.Text.Encoding.Default.GetByteCount(temp);
                iCharCount += charDcm;
            }
            return iCharCount;
        }

        /// <summary>
        /// Static but tied to the UI: each failing check shows a message box by system message id
        /// and returns false at the first failure. Example: "Tom_1" passes the length checks, but
        /// the regex matches only four of its five characters because the underscore is outside the
        /// class. Since 4 &lt; 5, message 1205 is shown.
        /// </summary>
        public static bool isNickNameOk(string a_playerName)
        {
            a_playerName = a_playerName.Trim();

            if (string.IsNullOrEmpty(a_playerName))
            {
                UIMsgBox.Show(CMessageLibrary.GetSystemMsg(1204), "", null, null, UIMsgBox.EMsgBoxType.MsgBoxType_Ok);
                return false;
            }

            // Limits apply in characters here (20) and in summed encoded bytes below (60).
            if (a_playerName.Length > 20)
            {
                UIMsgBox.Show(CMessageLibrary.GetSystemMsg(1204), "", null, null, UIMsgBox.EMsgBoxType.MsgBoxType_Ok);
                return false;
            }

            if (getCharCount(a_playerName) > 60)
            {
                UIMsgBox.Show(CMessageLibrary.GetSystemMsg(1204), "", null, null, UIMsgBox.EMsgBoxType.MsgBoxType_Ok);
                return false;
            }
            // 檢查敏感字
            if (CLanguageManagement.getInstance().IsForbiddenWord(
                CLanguageManagement.EComparisonMode.SEMANTICS_COMPLETE,
                CLanguageManagement.EForbiddenWordType.ALL,
                a_playerName))
            {
                UIMsgBox.Show(CMessageLibrary.GetSystemMsg(1206), "", null, null, UIMsgBox.EMsgBoxType.MsgBoxType_Ok);
                return false;
            }

            //加上英文數字
            Regex rMessage = new Regex("[a-zA-Z0-9一-龥\\s]");
            // Each match is one allowed character (ASCII letters, digits, the range 一 to 龥, or
            // whitespace), so fewer matches than characters means at least one disallowed
            // character.
            MatchCollection nameMc = rMessage.Matches("" + a_playerName);
            if (nameMc.Count < a_playerName.Length)
            {
                UIMsgBox.Show(CMessageLibrary.GetSystemMsg(1205), "", null, null, UIMsgBox.EMsgBoxType.MsgBoxType_Ok);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets the accepted name that later edits are compared against and that rejected edits are
        /// restored to.
        /// </summary>
        public void setNickName(string sNickName)
        {
            setShowNickName(sNickName);
            m_sLastNickName = sNickName;
            restStatus();
        }

        public void setLastNickName()
        {
            setShowNickName(m_sLastNickName);
            restStatus();
        }

        /// <summary>
        /// Stores the flag that restStatus reads for the OK button's visibility. When editing is
        /// disabled, the label is moved to x = 0.
        /// </summary>
        public void setInputFiledEnable(bool bEnable)
        {
            m_bEnableInputField = bEnable;
            m_inputField.interactable = bEnable;
            m_btnOk.interactable = bEnable;
            m_btnOk.gameObject.SetActive(bEnable);
            if (!m_bEnableInputField)
            {
                Vector2 vPos = m_textNickName.rectTransform.localPosition;
                vPos.x = 0;
                m_textNickName.rectTransform.localPosition = vPos;
            }
        }
    }
}
