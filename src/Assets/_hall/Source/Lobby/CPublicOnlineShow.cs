/*
 * Shows a player's lobby presence as an icon sprite chosen by online state, plus text saying how
 * long ago they were last online. Callers pass a day count in which 0xff means online. Any other
 * count sets the offline sprite and formats a message, but that text appears only when bShowText
 * is true.
 */
namespace Lobby
{
    using UnityEngine;
    using UnityEngine.UI;

    public class CPublicOnlineShow : MonoBehaviour
    {
        private E_ONLINE m_eOnline;
        [SerializeField]
        private Sprite[] m_arySpriteOnline;
        [SerializeField]
        private UnityEngine.UI.Image m_imgOnline;
        [SerializeField]
        private UnityEngine.UI.Text m_textLastTime;

        private void Awake()
        {
            this.m_textLastTime.gameObject.SetActive(false);
            // Starts hidden and offline until setLastOnlineTime is called.
            this.setOnlineStatus(false);
        }

        public static string getLastOnlineTime(int iDay)
        {
            // A zero count is shown as one day.
            if (iDay == 0)
            {
                iDay = 1;
            }
            string sRes = string.Empty;
            // Counts above 0xff return an empty string, and counts from 31 to 0xff share one fixed
            // message.
            if (iDay > 0xff)
            {
            }
            else if (iDay > 30)
            {
                sRes = CMessageLibrary.GetSystemMsg(0x469);
            }
            else
            {
                sRes = CMessageLibrary.GetSystemMsg(0x468, iDay.ToString(), true);
            }
            return sRes;
        }

        public void setLastOnlineTime(int iDay, bool bShowText = false)
        {
            this.setOnlineStatus(iDay == 0xff);
            if (iDay == 0xff)
            {
                this.m_textLastTime.gameObject.SetActive(false);
            }
            else
            {
                this.m_textLastTime.gameObject.SetActive(true);
                if (iDay == 0)
                {
                    iDay = 1;
                }
                this.m_textLastTime.text = getLastOnlineTime(iDay);
            }
            // This overrides the branch above, so the text stays visible only when offline and
            // bShowText is true.
            this.m_textLastTime.gameObject.SetActive(this.m_eOnline != E_ONLINE.ONLINE);
            if (!bShowText)
            {
                this.m_textLastTime.gameObject.SetActive(bShowText);
            }
        }

        private void setOnlineStatus(bool bOnline)
        {
            this.m_eOnline = !bOnline ? E_ONLINE.OFFLINE : E_ONLINE.ONLINE;
            int idx = (int) this.m_eOnline;
            // The enum value indexes the sprite array, with offline at 0 and online at 1, so the
            // array needs both entries.
            this.m_imgOnline.sprite = this.m_arySpriteOnline[idx];
        }

        private enum E_ONLINE
        {
            OFFLINE,
            ONLINE
        }
    }
}
