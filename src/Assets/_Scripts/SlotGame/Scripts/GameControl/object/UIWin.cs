/*
 * Shows the win amount for the slot UI. init stores the shared CGameControlStructure, sets the
 * background and title sprites, registers the digit and comma sprites with the character
 * generator, and draws the current win. setTxtMoney can be called again at any time to redraw
 * iWinMoney, but only after init has run.
 */
using UnityEngine;
using UnityEngine.UI;
using UITools;
using UnityEngine.Events;
namespace Public
{
    public class UIWin : MonoBehaviour
    {
        public Image m_imageWin;                                         // 获得金额背景
        public Image m_imageWinTitle;                                    // 获得金额标题
        public UICharGenerator m_chargeneratorMoney;                     // 爆分数字

        private CGameControlStructure m_gamecontrolstructure;


        /// <summary>
        /// 初始化
        /// </summary>
        public void init(CGameControlStructure _gamecontrolstructure)
        {
            m_gamecontrolstructure = _gamecontrolstructure;
            m_imageWin.sprite = CGameControlResources.getResource("field_down1") as Sprite;
            m_imageWinTitle.sprite = CGameControlResources.getResource("word2") as Sprite;
            m_imageWinTitle.SetNativeSize();

            m_chargeneratorMoney.SetSpriteWork(CGameControlResources.getResource("UI_wordy_0") as Sprite);
            m_chargeneratorMoney.SetSpriteWork(CGameControlResources.getResource("UI_wordy_1") as Sprite);
            m_chargeneratorMoney.SetSpriteWork(CGameControlResources.getResource("UI_wordy_2") as Sprite);
            m_chargeneratorMoney.SetSpriteWork(CGameControlResources.getResource("UI_wordy_3") as Sprite);
            m_chargeneratorMoney.SetSpriteWork(CGameControlResources.getResource("UI_wordy_4") as Sprite);
            m_chargeneratorMoney.SetSpriteWork(CGameControlResources.getResource("UI_wordy_5") as Sprite);
            m_chargeneratorMoney.SetSpriteWork(CGameControlResources.getResource("UI_wordy_6") as Sprite);
            m_chargeneratorMoney.SetSpriteWork(CGameControlResources.getResource("UI_wordy_7") as Sprite);
            m_chargeneratorMoney.SetSpriteWork(CGameControlResources.getResource("UI_wordy_8") as Sprite);
            m_chargeneratorMoney.SetSpriteWork(CGameControlResources.getResource("UI_wordy_9") as Sprite);
            // The comma sprite is needed because setTxtMoney formats with "N0", which adds
            // thousands separators.
            m_chargeneratorMoney.SetSpriteWork(CGameControlResources.getResource("UI_wordy_,") as Sprite);

            setTxtMoney();
        }

        /// <summary>
        /// 设置文本爆分
        /// </summary>
        public void setTxtMoney()
        {
            // Reads iWinMoney fresh on each call, so callers must update the structure first; a
            // win of 2500 is displayed as "2,500" under a culture that uses commas.
            m_chargeneratorMoney.ShowWork(m_gamecontrolstructure.iWinMoney.ToString("N0"));
        }
    }
}
