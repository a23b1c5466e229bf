/*
 * Drives the total-bet panel of the slot UI: it shows the current bet from a shared
 * CGameControlStructure and lets the player step it up or down with plus and minus buttons. init
 * must run first, because it stores the structure, wires clicks and long presses through an added
 * CButtonClick, loads sprites and sounds, and sets up the number display. Clicks and long presses
 * both go to runPlus or runSubtract, which move _iBetMoney by _ileastBet inside the range from
 * _iMinBet to _iMaxBet. refreshBtnStatus re-enables the buttons afterwards, and setGameState locks
 * both buttons while a spin runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UITools;
using UnityEngine.Events;
namespace Public
{
    public class UITotalBet : MonoBehaviour
    {
        /// <summary>
        /// These five fields are assigned in the Inspector, and init uses all of them without a
        /// null check except the two buttons' click wiring.
        /// </summary>
        public Image m_imageTotalBet;                                       // 总押注背景
        public Image m_imageTotalBetTitle;                                  // 总押注标题(文字)
        public Button m_btnPlus;                                            // 加号按钮
        public Button m_btnSubtract;                                        // 减号按钮
        public UICharGenerator m_chargeneratorBetMoney;                     // 总押注数字
        [HideInInspector]
        public AudioClip m_audioclipIncvrease;                              // 增加音效按钮
        [HideInInspector]
        public AudioClip m_audioclipIncvreaseEnd;                           // 增加结束音效按钮
        [HideInInspector]
        public AudioClip m_audioclipReduce;                                 //  减去音效按钮
        /// <summary>
        /// 按键管理起
        /// </summary>
        private CButtonClick m_buttonclick;
        /// <summary>
        /// Shared game data holding the bet amount and its limits; it is mutated in place, so other
        /// holders of the same instance see every change.
        /// </summary>
        private CGameControlStructure m_gamecontrolstructure;

        /// <summary>
        /// 初始化
        /// </summary>
        public void init(CGameControlStructure _gamecontrolstructure)
        {
            m_gamecontrolstructure = _gamecontrolstructure;
            // A new CButtonClick is added on each call, so calling init twice leaves two handler
            // components on the object.
            m_buttonclick = gameObject.AddComponent(typeof(CButtonClick)) as CButtonClick;
            if (m_btnPlus != null)
            {
                CButtonClick.SetButtonOnClick(m_btnPlus, clickPlus);
                // The long-press handler calls runPlus directly, and setBtnPlusEnabled clears
                // _bLongPress when the maximum is reached.
                m_buttonclick.SetButtonOnButtonLongPress(m_btnPlus, runPlus);
            }

            if (m_btnSubtract != null)
            {
                CButtonClick.SetButtonOnClick(m_btnSubtract, clickSubtract);
                m_buttonclick.SetButtonOnButtonLongPress(m_btnSubtract, runSubtract);
            }

            // A zero bet means none has been chosen yet, so it starts at the minimum; for example,
            // with _iMinBet 100 the display shows 100.
            if (m_gamecontrolstructure._iBetMoney == 0)
            {
                m_gamecontrolstructure._iBetMoney = m_gamecontrolstructure._iMinBet;
            }
            SetTextBetMoney();


            m_imageTotalBet.sprite = CGameControlResources.getResource("field_down1") as Sprite;
            m_imageTotalBetTitle.sprite = CGameControlResources.getResource("word1") as Sprite;
            m_imageTotalBetTitle.SetNativeSize();
            CGameControlResources.setButtonSprite(m_btnPlus, CGameControlResources.getResource("UI_but+1") as Sprite,
                                                  CGameControlResources.getResource("UI_but+3") as Sprite,
                                                  CGameControlResources.getResource("UI_but+4") as Sprite);
            CGameControlResources.setButtonSprite(m_btnSubtract, CGameControlResources.getResource("UI_but-1") as Sprite,
                                                   CGameControlResources.getResource("UI_but-3") as Sprite,
                                                   CGameControlResources.getResource("UI_but-4") as Sprite);
            m_audioclipIncvrease = CGameControlResources.getResource("btnAdd") as AudioClip;
            m_audioclipIncvreaseEnd = CGameControlResources.getResource("btnCancel") as AudioClip;
            m_audioclipReduce = CGameControlResources.getResource("btnMinus") as AudioClip;


            // Registers the comma and the ten digit sprites with the generator, because the "N0"
            // text from SetTextBetMoney can contain group separators as well as digits.
            m_chargeneratorBetMoney.SetSpriteWork(CGameControlResources.getResource("UI_wordy_,") as Sprite);
            m_chargeneratorBetMoney.SetSpriteWork(CGameControlResources.getResource("UI_wordy_0") as Sprite);
            m_chargeneratorBetMoney.SetSpriteWork(CGameControlResources.getResource("UI_wordy_1") as Sprite);
            m_chargeneratorBetMoney.SetSpriteWork(CGameControlResources.getResource("UI_wordy_2") as Sprite);
            m_chargeneratorBetMoney.SetSpriteWork(CGameControlResources.getResource("UI_wordy_3") as Sprite);
            m_chargeneratorBetMoney.SetSpriteWork(CGameControlResources.getResource("UI_wordy_4") as Sprite);
            m_chargeneratorBetMoney.SetSpriteWork(CGameControlResources.getResource("UI_wordy_5") as Sprite);
            m_chargeneratorBetMoney.SetSpriteWork(CGameControlResources.getResource("UI_wordy_6") as Sprite);
            m_chargeneratorBetMoney.SetSpriteWork(CGameControlResources.getResource("UI_wordy_7") as Sprite);
            m_chargeneratorBetMoney.SetSpriteWork(CGameControlResources.getResource("UI_wordy_8") as Sprite);
            m_chargeneratorBetMoney.SetSpriteWork(CGameControlResources.getResource("UI_wordy_9") as Sprite);


            // Both buttons are forced off first, because refreshBtnStatus only ever switches a
            // button on; each button then comes back only if the bet is inside its range.
            m_btnSubtract.interactable = false;
            m_btnPlus.interactable = false;
            refreshBtnStatus();
            SetTextBetMoney();
        }

        /// <summary>
        /// 设置押注数量
        /// </summary>
        public void SetTextBetMoney()
        {
            // "N0" formats the integer with thousands grouping and no decimals, so 12500 is
            // displayed as "12,500" under a culture that uses commas.
            m_chargeneratorBetMoney.ShowWork(m_gamecontrolstructure._iBetMoney.ToString("N0"));
        }

        // 点击加号时的事件
        void clickPlus()
        {

            runPlus();
        }

        /// <summary>
        /// Raises the bet by one step. Example with min 100, max 500 and step 50: a bet of 450
        /// becomes 500, which equals the max, so the plus button is shut off. If a step does not
        /// land exactly on the max, the equality test is missed, and the next call takes the else
        /// branch because the bet is no longer below the max.
        /// </summary>
        void runPlus()
        {
            // Long presses keep calling this method, so the interactable check is what stops
            // repeated steps after the limit has switched the button off.
            if (m_btnPlus.interactable)
            {
                if (m_gamecontrolstructure._iBetMoney < m_gamecontrolstructure._iMaxBet)
                {
                    m_gamecontrolstructure._iBetMoney += m_gamecontrolstructure._ileastBet;
                    SetTextBetMoney();
                    SoundPlayer.PlaySound(m_audioclipIncvrease, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound);
                    if (m_gamecontrolstructure._iBetMoney == m_gamecontrolstructure._iMaxBet)
                    {
                        setBtnPlusEnabled();
                    }
                }
                else
                {
                    setBtnPlusEnabled();
                }
                // Called after a step so the opposite button turns on; for example, leaving the
                // minimum enables the minus button.
                refreshBtnStatus();
            }
        }

        /// <summary>
        /// 当按键满足条件时执行
        /// </summary>
        private void setBtnPlusEnabled()
        {
            // Plays the end sound, stops the long press, and makes the plus button
            // non-interactable; the button component is switched off and on around that change.
            AudioPlayer a = SoundPlayer.PlaySound(m_audioclipIncvreaseEnd, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound);
            m_buttonclick._bLongPress = false;
            m_btnPlus.enabled = false;
            m_btnPlus.interactable = false;
            m_btnPlus.enabled = true;

        }

        /// <summary>
        /// 点击减号时的事件
        /// </summary>
        void clickSubtract()
        {

            runSubtract();

        }

        /// <summary>
        /// Mirror of runPlus: the bet is lowered by _ileastBet while it is above _iMinBet, and when
        /// it reaches the minimum exactly, the minus button is shut off.
        /// </summary>
        void runSubtract()
        {
            if (m_btnSubtract.interactable)
            {
                if (m_gamecontrolstructure._iBetMoney > m_gamecontrolstructure._iMinBet)
                {
                    m_gamecontrolstructure._iBetMoney -= m_gamecontrolstructure._ileastBet;
                    SetTextBetMoney();
                    AudioPlayer a = SoundPlayer.PlaySound(m_audioclipReduce, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound);
                    if (m_gamecontrolstructure._iBetMoney == m_gamecontrolstructure._iMinBet)
                    {
                        setBtnSubtractEnabled();
                    }
                }
                else
                {
                    setBtnSubtractEnabled();
                }
                refreshBtnStatus();
            }
        }

        /// <summary>
        /// 当按键满足条件时执行
        /// </summary>
        private void setBtnSubtractEnabled()
        {
            SoundPlayer.PlaySound(m_audioclipIncvreaseEnd, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound);
            m_buttonclick._bLongPress = false;
            m_btnSubtract.enabled = false;
            m_btnSubtract.interactable = false;
            m_btnSubtract.enabled = true;
        }

        /// <summary>
        /// 按钮状态管理
        /// </summary>
        private void refreshBtnStatus()
        {
            // Turns buttons on only and never off; switching off is left to setBtnPlusEnabled,
            // setBtnSubtractEnabled and setGameState.
            if (!m_btnPlus.interactable)
            {
                if (m_gamecontrolstructure._iBetMoney < m_gamecontrolstructure._iMaxBet)
                {
                    m_btnPlus.interactable = true;
                }
            }

            if (!m_btnSubtract.interactable && m_gamecontrolstructure._iBetMoney > m_gamecontrolstructure._iMinBet)
            {
                m_btnSubtract.interactable = true;
            }
        }

        /// <summary>
        /// 设置游戏状态
        /// </summary>
        /// <param name="bRunning"></param>
        public void setGameState(bool bRunning)
        {
            // While running, both buttons are made non-interactable; when the spin stops,
            // refreshBtnStatus re-enables each one whose direction still has room.
            if (bRunning)
            {
                m_btnPlus.interactable = !bRunning;
                m_btnSubtract.interactable = !bRunning;
            }
            else
            {
                refreshBtnStatus();
            }
        }


        /// <summary>
        /// 设置免费游戏下投注类型
        /// </summary>
        /// <param name="bOpen"></param>
        public void setFreeSpinMode(bool bOpen)
        {
            if (bOpen)
            {
                m_imageTotalBetTitle.sprite = CGameControlResources.getResource("word_freebet") as Sprite;
                m_imageTotalBetTitle.SetNativeSize();
            }
            else
            {
                m_imageTotalBetTitle.sprite = CGameControlResources.getResource("word1") as Sprite;
                m_imageTotalBetTitle.SetNativeSize();
                // The bet text is refreshed on leaving free-spin mode so the regular bet is
                // displayed again.
                SetTextBetMoney();
            }
        }

    }
}
