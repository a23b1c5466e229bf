/*
 * Wires the slot game's spin, auto-spin, stop and free-spin buttons to a shared
 * CGameControlStructure, loads their sprites and sounds, and keeps their visibility in step with
 * the game state. init must run first, because every handler reads the structure reference, the
 * click helper and the audio clips that it stores. A tap on spin goes through runSpin, which
 * starts a round only when the money check passes. A long press on spin switches auto-spin on.
 * Free-spin mode forces auto-spin on and stops the auto-spin button from cancelling it. Hiding any
 * button other than spin gives focus back to the spin button.
 */
using Public;
using Public.RecordStatus;
using UITools;
using UnityEngine;
using UnityEngine.UI;

namespace Public
{
    public class UIAllButton : MonoBehaviour {

        public Button m_btnSpin;
        public Button m_btnAutoSpin;
        public Button m_btnStop;
        public Button m_btnCustomize;
        /// <summary>
        /// Count display on the free-spin button. init gives it eleven sprites, and showCustomize
        /// sends it its text.
        /// </summary>
        public UICharGenerator m_CustomizeCount;

        [HideInInspector]
        public AudioClip m_audioclipSpin;

        [HideInInspector]
        public AudioClip m_audioclipLongSpinStart;

        [HideInInspector]
        public AudioClip m_audioclipLongSpinEnd;

        /// <summary>
        /// Player for the hold sound, kept so doCohesionEnd can stop it. It is null whenever no
        /// hold sound was started.
        /// </summary>
        private AudioPlayer m_AudioPlayerLongSpinTemp;

        /// <summary>
        /// Added to this GameObject in init and used to register the long-press behaviour on the
        /// spin button.
        /// </summary>
        private CButtonClick m_buttonclick;
        private CGameControlStructure m_gamecontrolstructure;
        /// <summary>
        /// Auto-spin hold effect, shown while the spin button is held and hidden when the press
        /// ends.
        /// </summary>
        private GameObject m_goAutoSpinButtonFX;
        /// <summary>
        /// True while free-spin mode is on. It is read through _bFreeSpinMode by the money check
        /// and by the auto-spin button.
        /// </summary>
        private bool m_bFreeSpinMode;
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
        /// 2016/8/2
        ///
        public void init(CGameControlStructure _gamecontrolstructure)
        {
            m_gamecontrolstructure = _gamecontrolstructure;

            // AddComponent adds a new component each time, so a second init call leaves two
            // CButtonClick components on this object.
            m_buttonclick = this.gameObject.AddComponent(typeof(CButtonClick)) as CButtonClick;

            CButtonClick.SetButtonOnClick(m_btnSpin, clickSpinBtn);
            // onLongPressAutoSpinAck switches auto-spin on. doCohesionStart and doCohesionEnd
            // drive the hold effect and sound. showCohesionValue is empty.
            m_buttonclick.SetButtonOnButtonLongPress(m_btnSpin, onLongPressAutoSpinAck,
                                                   null, true, 0, showCohesionValue, doCohesionStart, doCohesionEnd);
            
            CButtonClick.SetButtonOnClick(m_btnStop, clickStopBtn);
            // Stop, auto-spin and free-spin buttons start hidden. switchStopBtn, setAutoSpinRun
            // and showCustomize show them later.
            setButtonActive(m_btnStop, false);

            CButtonClick.SetButtonOnClick(m_btnAutoSpin, ClickAutoSpinBtn);
            setButtonActive(m_btnAutoSpin, false);

            setButtonActive(m_btnCustomize, false);

            GameObject goFreeSpinFX = Instantiate(CGameControlResources.getResource("FreeSpinButtonFX") as GameObject,
                                                  m_btnCustomize.transform,false);

            m_goAutoSpinButtonFX = Instantiate(CGameControlResources.getResource("AutoSpinButtonFX") as GameObject,
                                                  this.transform,false);

            // The auto-spin effect is created once here, and after that doCohesionStart and
            // doCohesionEnd only toggle it.
            m_goAutoSpinButtonFX.SetActive(false);
            
            // set button sprite
            CGameControlResources.setButtonSprite(m_btnSpin, CGameControlResources.getResource("UI_butspin1") as UnityEngine.Sprite,
                                                             CGameControlResources.getResource("UI_butspin3") as UnityEngine.Sprite,
                                                             CGameControlResources.getResource("UI_butspin4") as UnityEngine.Sprite);

            CGameControlResources.setButtonSprite(m_btnAutoSpin, CGameControlResources.getResource("UI_butauto1") as UnityEngine.Sprite,
                                                             CGameControlResources.getResource("UI_butauto3") as UnityEngine.Sprite);

            CGameControlResources.setButtonSprite(m_btnStop, CGameControlResources.getResource("UI_butstop1") as UnityEngine.Sprite,
                                                             CGameControlResources.getResource("UI_butstop3") as UnityEngine.Sprite,
                                                             CGameControlResources.getResource("UI_butstop4") as UnityEngine.Sprite);

            CGameControlResources.setButtonSprite(m_btnCustomize, CGameControlResources.getResource("UI_butfree") as UnityEngine.Sprite);

            // Eleven sprites are registered in this order: the ten digit names first and the X
            // name last.
            m_CustomizeCount.SetSpriteWork(CGameControlResources.getResource("UI_freew_0") as Sprite);
            m_CustomizeCount.SetSpriteWork(CGameControlResources.getResource("UI_freew_1") as Sprite);
            m_CustomizeCount.SetSpriteWork(CGameControlResources.getResource("UI_freew_2") as Sprite);
            m_CustomizeCount.SetSpriteWork(CGameControlResources.getResource("UI_freew_3") as Sprite);
            m_CustomizeCount.SetSpriteWork(CGameControlResources.getResource("UI_freew_4") as Sprite);
            m_CustomizeCount.SetSpriteWork(CGameControlResources.getResource("UI_freew_5") as Sprite);
            m_CustomizeCount.SetSpriteWork(CGameControlResources.getResource("UI_freew_6") as Sprite);
            m_CustomizeCount.SetSpriteWork(CGameControlResources.getResource("UI_freew_7") as Sprite);
            m_CustomizeCount.SetSpriteWork(CGameControlResources.getResource("UI_freew_8") as Sprite);
            m_CustomizeCount.SetSpriteWork(CGameControlResources.getResource("UI_freew_9") as Sprite);
            m_CustomizeCount.SetSpriteWork(CGameControlResources.getResource("UI_freew_X") as Sprite);

            // sound
            m_audioclipSpin = CGameControlResources.getResource("btnSpin") as AudioClip;
            m_audioclipLongSpinStart = CGameControlResources.getResource("ngAuto_hold") as AudioClip;
            // The hold clip plays while spin is pressed, and the go clip plays when the long press
            // is acknowledged.
            m_audioclipLongSpinEnd = CGameControlResources.getResource("ngAuto_go") as AudioClip;
           
        }

        /// <summary>  
        /// Methods to clickSpinBtn.  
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
        public void clickSpinBtn()
        {
            // If the recorded ASK spin-click status is already COMPLETED, the click is dropped:
            // there is no spin, no sound and no trigger record.
            if (CBlackBoardMode.getObjectStatus(ERecordObject.ASK_GAME_CONTROL_SPIN_CLICK) == ERecordStatus.COMPLETED)
                return;                 // ask模式下錄影不需要執行正常流程

            runSpin();
            // Play Sound 
            AudioPlayer audioplayer = SoundPlayer.PlaySound(m_audioclipSpin);

            // The trigger is recorded after every accepted click, even when runSpin refused to
            // start because a round is running or money is short.
            CBlackBoardMode.setObjectStatus(ERecordObject.GAME_CONTROL_SPIN_CLICK_TRIGGER, ERecordStatus.COMPLETED); 

        }

        /// <summary>  
        /// Methods to 錢不夠開啟錢包設定為可購買代幣
        /// </summary>  
        /// <param name="">.  
        /// </param>  
        /// <returns>- None. 由呼叫者處理<br/>
        /// </returns>  
        /// <revision>
        /// </revision>
        ///
        /// 2016/12/12
        /// 2017/05/25 獨立判斷流程
        public void runSpin()
        {
            // A press while a round is already playing does nothing.
            if (CGameControlStructure.isPlaying() == true)
                return;
            if (isCanPlayGame())
            {
                // The shared game state is marked as running before ActionStart begins the round.
                m_gamecontrolstructure.setGameState(true);
                m_gamecontrolstructure.ActionStart();
            }
            else
            {
                // Money is short, so a message box is shown, and its OK button runs goBuyStore to
                // open the store.
                UIMsgBox.Show(CMessageLibrary.GetSystemMsg((int)CMessageLibrary.ESystemMSG.GAMECONTROL_NOT_MONEY), string.Empty, goBuyStore, null,
                              UIMsgBox.EMsgBoxType.MsgBoxType_Ok, UIMsgBox.EButtonSprite.OK, UIMsgBox.EButtonSprite.CANCEL);

                // 關閉 按下  keep 持續性為 true 判斷是否有上個
                if (m_gamecontrolstructure._bAutoSpin)
                {
                    // A failed spin during auto-spin clears the running state, turns auto-spin off
                    // and hides its button, so the auto-spin run ends here.
                    m_gamecontrolstructure.setGameState(false);

                    m_gamecontrolstructure._bAutoSpin = false;
                    setButtonActive(m_btnAutoSpin, false);
                }
            }     
        }

        private bool isCanPlayGame()
        {
            // Offline play is never blocked by money. Online, play is refused only when money is
            // below the bet and free-spin mode is off. Example: money 50 and bet 100 with free
            // spin off gives false; money 100 and bet 100 gives true.
            if (GameNetworkMgr._bOffline == false)
            {
                // 不是單機模式
                CPlayerMgr _playermgr = CGameMgr._instacne._playerMgr;

                if (_playermgr._iMoney < m_gamecontrolstructure._iBetMoney)
                {
                    if (_bFreeSpinMode == false)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private void goBuyStore()
        {
            // Opens the lobby buy dialog at high priority. The returned dialog is not kept.
            DlgInfo dlg = DialogViewSetUp.openLobbyBuy(EPriority.HIGH);
        }

        /// <summary>  
        /// Methods to clickStopBtn.  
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

        public void clickStopBtn()
        {
            // Stopping works only in the CAN_STOP state and not during auto-spin. The pause event
            // fires, the stop button is disabled and the state becomes STOP, so later clicks do
            // nothing until switchStopBtn sets CAN_STOP again.
            if (m_gamecontrolstructure.m_eStopState == CGameControlStructure.EStopState.CAN_STOP)
            {
                if (false == m_gamecontrolstructure._bAutoSpin)
                {
                    m_gamecontrolstructure.onPauseGame.Invoke();
                    m_btnStop.interactable = false;
                    m_gamecontrolstructure.m_eStopState = CGameControlStructure.EStopState.STOP;
                }
            }
           
            // The click sound plays even when the stop request was ignored.
            SoundPlayer.PlaySound(m_audioclipSpin);
        }
        /// <summary>  
        /// Methods to ClickAutoSpinBtn.  
        /// </summary>  
        /// <param name="">.  
        /// </param>  
        /// <returns>- None. 由呼叫者處理<br/>
        /// </returns>  
        /// <revision>
        /// </revision>
        ///
        /// 2016/8/2
        /// 2017/05/03 add FreeSpin
        public void ClickAutoSpinBtn()
        {
            // Play Sound
            AudioPlayer audioplayer = SoundPlayer.PlaySound(m_audioclipSpin);

            // In free-spin mode the button only plays its sound, so the player cannot end the
            // forced auto-spin.
            if (_bFreeSpinMode)
                return;
            setAutoSpinOff();
        }

        public void setAutoSpinOff()
        {
            // The button is hidden whether or not auto-spin was on. Hiding it also sends focus
            // back to spin through setButtonActive.
            if (m_gamecontrolstructure._bAutoSpin)
            {
                m_gamecontrolstructure._bAutoSpin = false;
            }
            setButtonActive(m_btnAutoSpin, false);
        }

        public void onLongPressAutoSpinAck()
        {
            // Play Sound
            AudioPlayer audioplayer = SoundPlayer.PlaySound(m_audioclipLongSpinEnd);

            setAutoSpinRun();
        }

        public void setAutoSpinRun()
        {
            // Turns auto-spin on and shows the auto-spin button, which turns it off again through
            // ClickAutoSpinBtn.
            m_gamecontrolstructure._bAutoSpin = true;
            setButtonActive(m_btnAutoSpin, true);

            
            // A spin starts at once only when bRunAutoSpin is set. Otherwise only the flag and the
            // button change.
            if (m_gamecontrolstructure.bRunAutoSpin)
                runSpin();

            // This trigger is also recorded when setFreeMode, and not a long press, turned
            // auto-spin on.
            CBlackBoardMode.setObjectStatus(ERecordObject.GAME_CONTROL_SPIN_LONG_PRESSURE_TRIGGER, ERecordStatus.COMPLETED); 
        }

        public void showCustomize(bool _bShow, string sCountMsg = "")
        {
            // Shows or hides the free-spin button. Hiding it also reselects the spin button.
            setButtonActive(m_btnCustomize, _bShow);

            if (null != m_CustomizeCount)
            {
               // ToUpper is called on sCountMsg whenever m_CustomizeCount is set, so sCountMsg
               // must not be null. The default is an empty string.
               sCountMsg = sCountMsg.ToUpper();
                m_CustomizeCount.ShowWork(sCountMsg);
            }
        }

        public void setGameState(bool bRunning)
        {
            // Spin can be clicked only while no round is running. It is selected in both cases so
            // it keeps focus.
            m_btnSpin.interactable = !bRunning;
            m_btnSpin.Select();
        }
        public void runControlEnd()
        {
            // Ends a round by clearing the shared running state and hiding the stop button.
            m_gamecontrolstructure.setGameState(false);

            setButtonActive(m_btnStop, false);
        }

        /// <summary>
        /// Swaps the spin button to the play sprite set. setSpinImageToSpin swaps it to the bet
        /// set.
        /// </summary>
        public void SetSpinImageToPlay()
        {
            CGameControlResources.setButtonSprite(m_btnSpin, CGameControlResources.getResource("UI_butplay1") as UnityEngine.Sprite,
                                                                  CGameControlResources.getResource("UI_butplay3") as UnityEngine.Sprite,
                                                                  CGameControlResources.getResource("UI_butplay4") as UnityEngine.Sprite);
        }

        public void setSpinImageToSpin()
        {
            CGameControlResources.setButtonSprite(m_btnSpin, CGameControlResources.getResource("UI_butbet1") as UnityEngine.Sprite,
                                                             CGameControlResources.getResource("UI_butbet3") as UnityEngine.Sprite,
                                                             CGameControlResources.getResource("UI_butbet4") as UnityEngine.Sprite);
        }
        public void switchStopBtn(bool flag)
        {
            // Every call sets CAN_STOP again, even when the stop button is being hidden.
            this.m_gamecontrolstructure.m_eStopState = CGameControlStructure.EStopState.CAN_STOP;
            if (flag)
            {
                // 再開Stop按鈕
                setButtonActive(m_btnStop, flag);
                // Showing the button also makes it clickable again, undoing the disable done in
                // clickStopBtn.
                m_btnStop.interactable = flag;

            }
            else
            {
                setButtonActive(m_btnStop, flag);
            }
        }

        /// <summary>
        /// Receives the long-press progress value and does nothing with it.
        /// </summary>
        private void showCohesionValue(float fValue)
        {

        }

        private void doCohesionStart()
        {
            // The effect and hold sound start only while spin is clickable, so holding spin during
            // a round shows nothing.
            if (m_btnSpin.interactable)
            {
                m_goAutoSpinButtonFX.SetActive(true);

                // 播放長壓音效
                m_AudioPlayerLongSpinTemp = SoundPlayer.PlaySound(m_audioclipLongSpinStart);
            }
        }

        private void doCohesionEnd()
        {
            // The effect is always hidden. The sound is stopped and its reference cleared only if
            // doCohesionStart started one.
            m_goAutoSpinButtonFX.SetActive(false);

            if (null != m_AudioPlayerLongSpinTemp)
            {
                m_AudioPlayerLongSpinTemp.Stop();
                m_AudioPlayerLongSpinTemp = null;
            }

        }

        /// <summary>  
        /// Methods to 按鈕開啟直接設定啟動按鈕  
        /// </summary>  
        /// <param name="">.  
        /// </param>  
        /// <returns>- None. 由呼叫者處理<br/>
        /// </returns>  
        /// <revision>
        /// 2016/11/23
        /// </revision>
        /// 
        private void setButtonActive(Button btn, bool bActive)
        {
            btn.gameObject.SetActive(bActive);

            // When any button other than spin is hidden, the spin GameObject is switched off and
            // on and then selected, so focus returns to spin. Showing a button, or hiding spin
            // itself, skips this.
            if (btn != m_btnSpin && !bActive)
            {
                m_btnSpin.gameObject.SetActive(false);
                m_btnSpin.gameObject.SetActive(true);

                m_btnSpin.Select();
            }
        }

        /// <summary>  
        /// Methods to setFreeMode. 設定為免費模式  
        /// </summary>  
        /// <param name="bool">.  
        /// 自動轉啟動ON == true
        /// Autospin OFF = false
        /// </param>  
        /// <returns>- None. 由呼叫者處理<br/>
        public void setFreeMode(bool bOpen)
        {
            // true enters free-spin mode and false leaves it.
            if (bOpen)
                setFreeMode();
            else
                closeFreeSpin();
        }
        private bool _bFreeSpinMode
        {
            set
            {
                m_bFreeSpinMode = value;
            }
            get
            {
                return m_bFreeSpinMode;
            }
        }

        private void setFreeMode()
        {
            _bFreeSpinMode = true;
            
            // Locks the auto-spin button and turns auto-spin on. That can start a spin at once
            // when bRunAutoSpin is set.
            m_btnAutoSpin.interactable = false;
            setAutoSpinRun();
        }

        private void closeFreeSpin()
        {
            _bFreeSpinMode = false;
            // Unlocks the auto-spin button and turns auto-spin off, which also hides that button.
            m_btnAutoSpin.interactable = true;

            setAutoSpinOff();
        }
        #endregion
    }
}
