/*
 * Drives an in-game mission panel with a fill bar, a percentage label, a sliding marker, the
 * mission text and icon, and a time display. init loads the sprites, measures the bar and marker,
 * passes the end callback to the base Init and fills in the message. The base class calls
 * RunTaskProgress, showTaskTime and setMessageIcon. An animated progress change is played over
 * several frames in Update, and when it finishes OnCompleteBarAnimation runs the end callback.
 * Without mission data, the panel shows a full bar and hides the text, icon background and
 * hourglass.
 */
using ReadFile;
using UITools;
using UnityEngine;
using UnityEngine.UI;

namespace Public
{
    /// <summary>
    /// 2017/09/04
    /// 爮存
    /// 任務面板
    /// </summary>
    public class UITaskProgressSecondEdition : ATask {
        
        [SerializeField]
        private Image m_imageBg;
        [SerializeField]
        private Image m_imageBarBg;
        [SerializeField]
        private Image m_imageBar;
        [SerializeField]
        private Image m_imageSchedule;
        /// <summary>
        /// Particle effect created under the marker in setResource. RunTaskProgress restarts it
        /// when progress rises.
        /// </summary>
        private GameObject m_goEffectBar;

        [SerializeField]
        private UICharGenerator m_chargeneratorSchedule;

        [SerializeField]
        private Image m_imageIConBg;
        [SerializeField]
        private Image m_imageICon;

        [SerializeField]
        private Text m_textContent;

        [SerializeField]
        private Image m_imageHourglass;

        [SerializeField]
        private UICharGenerator m_chargeneratorTime;

        [SerializeField]
        private Image m_imageComplete;

        /// <summary>
        /// Last percent drawn by setBarSchedule. It starts at 0 and is updated on every animated
        /// frame.
        /// </summary>
        private int m_iLastCurrentWork;

        /// <summary>
        /// Animation state: m_fBarTime runs from 0 toward 1, going from m_iMinBar to m_iMaxBar
        /// while m_bRunBar is set.
        /// </summary>
        private float m_fBarTime;
        private int m_iMinBar;
        private int m_iMaxBar;
        private bool m_bRunBar;

        /// <summary>
        /// Full bar width and half the marker width, both measured in init. Both are 0 until init
        /// runs.
        /// </summary>
        private float m_fBarWidth;
        private float m_fBarScheduleWidth;
        /// <summary>
        /// Set when the bar animation ends, so the completion callback runs on the next Update.
        /// </summary>
        private bool m_bCompleteBarAnimation;
        static private int MINUTE_SECOND;
        static private int ICON_START_NUMBER;
        #region MonoBehaviour
        void Update()
        {
            if (m_bRunBar == true)
            {
                // The lerp factor grows by 5 times deltaTime, so the animation lasts about 0.2
                // seconds, roughly 12 frames at 60 fps.
                setBarSchedule((int)Mathf.Lerp(m_iMinBar, m_iMaxBar, m_fBarTime));
                m_fBarTime += Time.deltaTime * 5;
                if (m_fBarTime >= 1)
                {
                    // The final frame draws the exact target, because the int cast of the lerp
                    // truncates.
                    setBarSchedule(m_iMaxBar);
                    m_fBarTime = 0;
                    m_bRunBar = false;
                    m_bCompleteBarAnimation = true;
                }
            }
            else if (m_bCompleteBarAnimation == true)
            {
                // Completion runs one frame after the final bar value is drawn.
                m_bCompleteBarAnimation = false;
                OnCompleteBarAnimation();
            }
        }

        #endregion

        #region 繼承
        protected override void RunTaskProgress(bool _bRunAnimation)
        {
            // The percent uses integer division, and a maximum of 0 counts as 100. Example: 3 of 8
            // gives 300 / 8 = 37.
            int iWork = 100;
            if (ATask._iMissionMaxTarget != 0)
                iWork = ATask._iCurrentMissionVaule * 100 / ATask._iMissionMaxTarget;


            if (_bRunAnimation == true)
            {
                if (null != m_imageBar && m_iLastCurrentWork != iWork)
                {
                    // Animation starts one above the current fill: a fill of 0.37 gives 38 as the
                    // start.
                    m_iMinBar = (int)(m_imageBar.fillAmount * 100) + 1;
                    m_iMaxBar = iWork;
                    m_bRunBar = true;

                    // The effect is switched off and on, which restarts it, only when progress
                    // rises.
                    if (iWork > m_iLastCurrentWork)
                    {
                        m_goEffectBar.SetActive(false);
                        m_goEffectBar.SetActive(true);
                    }
                }
                else
                {
                    // With no bar image or no change in percent, the callback runs at once.
                    OnCompleteBarAnimation();
                }
            }
            else
            {
                // Without animation the percent is drawn directly and the end callback is not run.
                setBarSchedule(iWork);
            }
        }
        protected override void showTaskTime(int _iTotalSecond, int _iCurrentSecond)
        {
            // Shown as mm:ss from the current seconds, with minutes not wrapped: 125 gives 02:05
            // and 6000 gives 100:00.
            int iMinute = _iCurrentSecond / 60;
            int lSecond = _iCurrentSecond % 60;

            m_chargeneratorTime.ShowWork(string.Format("{0}:{1}", iMinute.ToString().PadLeft(2, '0'), lSecond.ToString().PadLeft(2, '0')));
        }
        protected override void setMessageIcon(Sprite _sprite, int _GameNum, byte _byteIconNum)
        {
            int iCurrentGameNo = LobbyMap.MapInfoMgr._iCurrentGameNo;
            byte byteIconNum = (byte)(CGameDataMgr.getMapMission()._listIconTip[(int)EMissionType.IN_GAME]);

            // The icon shows only a non-null sprite that belongs to the current game and to the
            // in-game mission's icon number. Otherwise the icon is hidden.
            if (_sprite != null &&
                iCurrentGameNo == _GameNum && byteIconNum == _byteIconNum)
            {
                m_imageICon.gameObject.SetActive(true);
                m_imageICon.sprite = _sprite;
            }
            else
                m_imageICon.gameObject.SetActive(false);
        }
        #endregion

        #region function
        private void setBarSchedule(int iValue)
        {
            m_iLastCurrentWork = iValue;
            // The fill is the percent divided by 100, so 37 gives 0.37.
            float fValue = (iValue * 0.01f);
            m_imageBar.fillAmount = (fValue);

            m_chargeneratorSchedule.ShowWork(iValue + "%");

            // Marker x with bar width W = 400 and half marker width h = 20: at 50%, 200 exceeds h,
            // so x = 180. At 3%, 12 is not above h, so x = 0. At 99%, 396 exceeds W − h = 380, so
            // x is clamped to W − 2h = 360.
            float fBarTime = m_fBarWidth * fValue;

            Vector3 vec3End = new Vector3(0, 0, 0);
            float fMaxEndWidth = m_fBarWidth - m_fBarScheduleWidth;
            if (fBarTime > fMaxEndWidth)
            {
                vec3End = new Vector3(fMaxEndWidth - m_fBarScheduleWidth, 0, 0);
            }
            else if (fBarTime > m_fBarScheduleWidth)
            {
                vec3End = new Vector3(fBarTime - m_fBarScheduleWidth, 0, 0);
            }

            m_imageSchedule.rectTransform.anchoredPosition = vec3End;
        }
        private void OnCompleteBarAnimation()
        {
            // Invokes the end callback that init passed to the base Init.
            m_unityactionEndAction();
        }

        #endregion

        #region other
        public void init(UnityEngine.Events.UnityAction _unityactionEndAction, CGameControlStructure.delegateGetSymbolSprite delegategetSymbolSprite)
        {

            m_imageICon.gameObject.SetActive(false);
            setResource();

            // Widths are read from the rect transforms after setResource has assigned the sprites.
            m_fBarScheduleWidth = m_imageSchedule.rectTransform.rect.width * 0.5f;
            m_fBarWidth = m_imageBar.rectTransform.rect.width;

            // m_iTotalSecond is checked below, after this base Init call.
            Init(_unityactionEndAction);

            SetMessage();

            //時間資訊
            if (m_iTotalSecond == -1)
            {
                // A total of -1 hides the hourglass.
                m_imageHourglass.gameObject.SetActive(false);
            }
        }
        private void SetMessage()
        {
            CMapMission.CMapMissionData mapMissionData = CGameDataMgr.getMapMission();

            if (mapMissionData != null)
            {
                // Requests the icon for the current game from the icon loader. The loader's result
                // is not used in this method.
                readMessageIcon((byte)(mapMissionData._listIconTip[(int)ReadFile.EMissionType.IN_GAME]));
                setTaskMessage(mapMissionData._sMissonMsg);
                m_imageComplete.gameObject.SetActive(false);
            }
            else
            {
                // With no mission data the panel switches to the completed layout.
                setMissionCompleteUI();
            }
        }
        private void setMissionCompleteUI()
        {
            setTaskMessage("");
            m_textContent.gameObject.SetActive(false);
            m_imageIConBg.gameObject.SetActive(false);
            m_imageHourglass.gameObject.SetActive(false);
            // The bar is set straight to 100%, with no animation and no end callback.
            setBarSchedule(100);
        }
        private void readMessageIcon(byte byteIconNumber)
        {
            CMissonIconLoadMgr.getInstance().getMissionIcon(LobbyMap.MapInfoMgr._iCurrentGameNo, byteIconNumber);
        }
        private void setTaskMessage(string sMessage)
        {
            m_textContent.text = sMessage;
        }
        private void setResource()
        {
            m_imageBg.sprite = CGameControlResources.getResource("field_down2") as Sprite;
            m_imageBarBg.sprite = CGameControlResources.getResource("bar_mission1") as Sprite;
            m_imageBar.sprite = CGameControlResources.getResource("bar_mission2") as Sprite;
            m_imageSchedule.sprite = CGameControlResources.getResource("bar_mission3") as Sprite;
            GameObject goEffectBar = CGameControlResources.getResource("Particle System") as GameObject;
            // The effect is created as a child of the marker so it moves with it, and it starts
            // inactive.
            m_goEffectBar = GameObject.Instantiate(goEffectBar, m_imageSchedule.transform, false);
            m_goEffectBar.SetActive(false);
            m_imageIConBg.sprite = CGameControlResources.getResource("icon_mission") as Sprite;
            m_imageHourglass.sprite = CGameControlResources.getResource("hourglass") as Sprite;
            m_imageComplete.sprite = CGameControlResources.getResource("UI_missioncomplete") as Sprite;
            // The label gets one extra sprite and then the digits 0 to 9. The time display below
            // is built the same way.
            m_chargeneratorSchedule.SetSpriteWork(CGameControlResources.getResource("bar_missionw_37") as Sprite);
            m_chargeneratorSchedule.SetSpriteWork(CGameControlResources.getResource("bar_missionw_0") as Sprite);
            m_chargeneratorSchedule.SetSpriteWork(CGameControlResources.getResource("bar_missionw_1") as Sprite);
            m_chargeneratorSchedule.SetSpriteWork(CGameControlResources.getResource("bar_missionw_2") as Sprite);
            m_chargeneratorSchedule.SetSpriteWork(CGameControlResources.getResource("bar_missionw_3") as Sprite);
            m_chargeneratorSchedule.SetSpriteWork(CGameControlResources.getResource("bar_missionw_4") as Sprite);
            m_chargeneratorSchedule.SetSpriteWork(CGameControlResources.getResource("bar_missionw_5") as Sprite);
            m_chargeneratorSchedule.SetSpriteWork(CGameControlResources.getResource("bar_missionw_6") as Sprite);
            m_chargeneratorSchedule.SetSpriteWork(CGameControlResources.getResource("bar_missionw_7") as Sprite);
            m_chargeneratorSchedule.SetSpriteWork(CGameControlResources.getResource("bar_missionw_8") as Sprite);
            m_chargeneratorSchedule.SetSpriteWork(CGameControlResources.getResource("bar_missionw_9") as Sprite);
            m_chargeneratorTime.SetSpriteWork(CGameControlResources.getResource("UI_time_58") as Sprite);
            m_chargeneratorTime.SetSpriteWork(CGameControlResources.getResource("UI_time_0") as Sprite);
            m_chargeneratorTime.SetSpriteWork(CGameControlResources.getResource("UI_time_1") as Sprite);
            m_chargeneratorTime.SetSpriteWork(CGameControlResources.getResource("UI_time_2") as Sprite);
            m_chargeneratorTime.SetSpriteWork(CGameControlResources.getResource("UI_time_3") as Sprite);
            m_chargeneratorTime.SetSpriteWork(CGameControlResources.getResource("UI_time_4") as Sprite);
            m_chargeneratorTime.SetSpriteWork(CGameControlResources.getResource("UI_time_5") as Sprite);
            m_chargeneratorTime.SetSpriteWork(CGameControlResources.getResource("UI_time_6") as Sprite);
            m_chargeneratorTime.SetSpriteWork(CGameControlResources.getResource("UI_time_7") as Sprite);
            m_chargeneratorTime.SetSpriteWork(CGameControlResources.getResource("UI_time_8") as Sprite);
            m_chargeneratorTime.SetSpriteWork(CGameControlResources.getResource("UI_time_9") as Sprite);
        }
        #endregion
    }
}
