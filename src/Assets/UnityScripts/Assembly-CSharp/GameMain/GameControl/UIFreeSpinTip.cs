/*
 * Shows a free-spin banner with a spin-count display and a shine effect. init loads the sprites
 * and then hides the object. setFreeMode(true) shows the banner and records m_bShowView.
 * setFreeMode(false) only clears that flag and turns the shine off. setFreeSpinCount writes the
 * count text to the digit display.
 */
using UITools;
using UITools.Effect;
using UnityEngine;
using UnityEngine.UI;

namespace Public
{
    public class UIFreeSpinTip :   MonoBehaviour {

        [SerializeField ]
        private Image m_imgBg;

        [SerializeField]
        private Image m_imgFreeSlot;

        [SerializeField]
        private ShinyEffectForUGUI m_shinyEffect;

        /// <summary>
        /// Count display. init registers eleven sprites on it: one under a comma name first, then
        /// the digits 0 to 9.
        /// </summary>
        [SerializeField]
        private UICharGenerator m_charFreeSpinCount;

        /// <summary>
        /// Holds the last value passed to setFreeMode.
        /// </summary>
        [HideInInspector]
        public bool m_bShowView;


        #region Function Section

        /// <summary>  
        /// Methods to init.  
        /// </summary>  
        /// <param name="">.  
        /// </param>  
        /// <returns>- None. 由呼叫者處理<br/>
        /// </returns>  
        /// <revision>
        /// </revision>
        ///
        /// 2017/06/22
        public void init()
        {
            m_imgBg.sprite = CGameControlResources.getResource("00_190_1") as Sprite;
            // SetNativeSize resizes each image to the sprite just assigned.
            m_imgBg.SetNativeSize();

            m_imgFreeSlot.sprite = CGameControlResources.getResource("00_190_2") as Sprite;
            m_imgFreeSlot.SetNativeSize();

            m_charFreeSpinCount.SetSpriteWork(CGameControlResources.getResource("UI_wordy_,") as Sprite);
            m_charFreeSpinCount.SetSpriteWork(CGameControlResources.getResource("UI_mission_number_0") as Sprite);
            m_charFreeSpinCount.SetSpriteWork(CGameControlResources.getResource("UI_mission_number_1") as Sprite);
            m_charFreeSpinCount.SetSpriteWork(CGameControlResources.getResource("UI_mission_number_2") as Sprite);
            m_charFreeSpinCount.SetSpriteWork(CGameControlResources.getResource("UI_mission_number_3") as Sprite);
            m_charFreeSpinCount.SetSpriteWork(CGameControlResources.getResource("UI_mission_number_4") as Sprite);
            m_charFreeSpinCount.SetSpriteWork(CGameControlResources.getResource("UI_mission_number_5") as Sprite);
            m_charFreeSpinCount.SetSpriteWork(CGameControlResources.getResource("UI_mission_number_6") as Sprite);
            m_charFreeSpinCount.SetSpriteWork(CGameControlResources.getResource("UI_mission_number_7") as Sprite);
            m_charFreeSpinCount.SetSpriteWork(CGameControlResources.getResource("UI_mission_number_8") as Sprite);
            m_charFreeSpinCount.SetSpriteWork(CGameControlResources.getResource("UI_mission_number_9") as Sprite);
            // The banner stays hidden until setFreeMode(true) activates it.
            this.gameObject.SetActive(false);

        }
        // free spin


        /// <summary>  
        /// Methods to setFreeMode.  
        /// </summary>  
        /// <param name="">.  
        /// </param>  
        /// <returns>- None. 由呼叫者處理<br/>
        /// </returns>  
        /// <revision>
        /// </revision>
        ///
        /// 2017/6/22
        public void setFreeMode(bool bOpen)
        {
            m_bShowView = bOpen;
            if (bOpen)
            {  
                this.gameObject.SetActive(true);
            }
            else
            {
                // Closing leaves the GameObject active and only turns the shine effect off.
                setShinyEffect(false);
            }

        }

        /// <summary>  
        /// Methods to setFreeSpinCount.  
        /// </summary>  
        /// <param name="">.  
        /// </param>  
        /// <returns>- None. 由呼叫者處理<br/>
        /// </returns>  
        /// <revision>
        /// </revision>
        ///
        public void setFreeSpinCount(byte byteSpinCount)
        {
            // The count gets an X prefix, so 12 becomes "X12". Because the count is a byte, the
            // longest text is "X255".
            string sCountMsg ="X"+ byteSpinCount.ToString();
            m_charFreeSpinCount.ShowWork(sCountMsg.ToUpper());
        }

        private void setShinyEffect(bool bOpen)
        {
            // enabled is written only when its value actually changes.
            if (m_shinyEffect.enabled != bOpen)
            {
                m_shinyEffect.enabled = bOpen;
            }

        }
        #endregion
    }
}
