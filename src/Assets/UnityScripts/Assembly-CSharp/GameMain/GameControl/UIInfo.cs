using UITools;
using UnityEngine;

using UnityEngine.UI;

namespace Public
{
    public class UIInfo : MonoBehaviour {

        public Button m_btnInfo;

        [HideInInspector]
        public AudioClip m_audioclipInfo;

        [HideInInspector]
        public GameHelp m_gamehelp;

        #region Function Section

        /// <summary>  
        /// Methods to init UIInfo.  
        /// </summary>  
        /// <param name="">.  
        /// </param>  
        /// <returns>- None. 由呼叫者處理<br/>
        /// </returns>  
        /// <revision>
        /// </revision>
        ///
        /// 2016/8/2
        ///
        public void init()
        {
            // Set call back 
            CButtonClick.SetButtonOnClick( m_btnInfo, clickInfo);

            // set button sprite
            CGameControlResources.setButtonSprite(m_btnInfo, CGameControlResources.getResource("UI_buti1") as UnityEngine.Sprite,
                                                             CGameControlResources.getResource("UI_buti3") as UnityEngine.Sprite);


            // sound
            m_audioclipInfo = CGameControlResources.getResource("btnDown") as AudioClip;
        }

        /// <summary>  
        /// Methods to clickInfo.  
        /// </summary>  
        /// <param name="">.  
        /// </param>  
        /// <returns>- None. 由呼叫者處理<br/>
        /// </returns>  
        /// <revision>
        /// </revision>
        ///
        /// 2016/8/2
        ///

        public void clickInfo()
        {
            if (null != m_gamehelp)
            {
                m_gamehelp.ShowHelp();
            }

            // Play Sound
            AudioPlayer audioplayer = SoundPlayer.PlaySound(m_audioclipInfo);
        }


        #endregion
    }
}
