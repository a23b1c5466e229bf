/*
 * Drives a two-part bet panel: _iArrBetMoney holds a left and a right bet, and their sum is kept
 * in _iBetMoney on the shared CGameControlStructure. The bet button toggles a background panel
 * that slides up or down. setMoveStatus sets the start and end Y positions, Update animates them
 * each frame, and changeStatus records when a slide finishes. Call init before
 * instantiateDoubleBet, because the second method wires the prefab's left and right buttons
 * through the CButtonClick component that init adds. Each left or right press goes through
 * bettingRules, which raises one side and trims the other so the total stays within _iMaxBet.
 */
using UnityEngine;
using UnityEngine.UI;
using UITools;
using UnityEngine.Events;

namespace Public
{
    public class UITotalDoubleBet : MonoBehaviour
    {
        public Button m_btnBet;                             // 下注按钮
        public Image m_imageTotalBet;                       // 总押注背景
        public Image m_imageTotalBetTitle;                  // 总押注/免费次数标题
        public UICharGenerator m_chargeneratorBetMoney;     // 押注数字
        /// <summary>
        /// Holds the instantiated bet control and is hidden by SetBtnActiveFalse until the panel
        /// first slides up.
        /// </summary>
        public Canvas m_canvasImageBG;                      // imagebg

        [HideInInspector]
        public AudioClip m_audioclipIncvrease;              // 增加音效按钮
        [HideInInspector]
        public AudioClip m_audioclipIncvreaseEnd;           // 增加结束音效按钮

        /// <summary>
        /// 按键管理起
        /// </summary>
        private CButtonClick m_buttonclick;
        /// <summary>
        /// 游戏数据管理
        /// </summary>
        private CGameControlStructure m_gamecontrolstructure;
        /// <summary>
        /// 移动执行时间
        /// </summary>
        private float m_fExecutionTime;
        /// <summary>
        /// 移动最小位置
        /// </summary>
        private float m_fMinPosition;
        /// <summary>
        /// 移动最大位置
        /// </summary>
        private float m_fMaxPosition = -5;
        /// <summary>
        /// 移动是否结束
        /// </summary>
        bool m_bMoveEnd = true;

        /// <summary>
        /// 移动状态管理
        /// </summary>
        private EMoveStatus m_eMoveStatus = EMoveStatus.DOWN_END;
        /// <summary>
        /// 移动状态
        /// </summary>
        private enum EMoveStatus
        {
            UP,
            UP_END,
            DOWN,
            DOWN_END,
        }

        /// <summary>
        /// 移动背景
        /// </summary>
        [SerializeField]
        private RectTransform m_tfBg;

        private IDoubleBet m_DoubleBet;
        /// <summary>
        /// Relies on init having assigned m_gamecontrolstructure before Start runs, because
        /// SetTextBetMoney reads it.
        /// </summary>
        void Start()
        {
            SetTextBetMoney();
        }

        void Update()
        {
            // Positions are computed only during the two moving states; in UP_END and DOWN_END the
            // panel stays where the last frame left it.
            if (m_eMoveStatus == EMoveStatus.UP || m_eMoveStatus == EMoveStatus.DOWN)
            {
                // The rule receives a 0.15f setting, the start position m_fMinPosition and the
                // target m_fMaxPosition, and reports the new Y together with its progress through
                // the two ref arguments.
                float fLocalPositionY = CUpdataImplementationRules.getUnidirectionalRules(0.15f, m_fMinPosition, m_fMaxPosition, ref m_fExecutionTime, ref m_bMoveEnd);
                setLocalPosition(fLocalPositionY);
                changeStatus();
            }
        }

        void OnDestroy()
        {

        }

        public void init(CGameControlStructure _gamecontrolstructure)
        {
            m_gamecontrolstructure = _gamecontrolstructure;
            m_buttonclick = gameObject.AddComponent(typeof(CButtonClick)) as CButtonClick;

            // Hides the bet canvas at start-up; setMoveStatus(UP) shows it again.
            SetBtnActiveFalse();

            /// 下注按钮
            CButtonClick.SetButtonOnClick(m_btnBet, clickBet);
            CGameControlResources.setButtonSprite(m_btnBet, CGameControlResources.getResource("UI_butbet1") as Sprite,
                                                   CGameControlResources.getResource("UI_butbet3") as Sprite,
                                                   CGameControlResources.getResource("UI_butbet4") as Sprite);
            m_imageTotalBet.sprite = CGameControlResources.getResource("field_down3") as Sprite;
            m_imageTotalBetTitle.sprite = CGameControlResources.getResource("word3") as Sprite;
            m_imageTotalBetTitle.SetNativeSize();
            m_audioclipIncvrease = CGameControlResources.getResource("btnAdd") as AudioClip;
            m_audioclipIncvreaseEnd = CGameControlResources.getResource("btnCancel") as AudioClip;


            m_chargeneratorBetMoney.SetSpriteWork(CGameControlResources.getResource("UI_wordy_,") as Sprite);
            m_chargeneratorBetMoney.SetSpriteWork(CGameControlResources.getResource("UI_wordy_47") as Sprite);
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
            SetTextBetMoney();
        }

        /// <summary>
        /// 实例化下注控件
        /// </summary>
        /// <param name="_go"></param>
        public void instantiateDoubleBet(GameObject _go)
        {
            // The prefab must carry a component that implements IDoubleBet; the component's
            // background supplies the size the sliding panel copies.
            GameObject go = Instantiate(_go, this.m_canvasImageBG.transform, false) as GameObject;
            m_DoubleBet = go.GetComponent(typeof(IDoubleBet)) as IDoubleBet;
 
            m_tfBg.sizeDelta = m_DoubleBet._recttfBg.sizeDelta;
            // Anchors and pivot are set to the top centre, so the control hangs from the top edge
            // of the sliding background; the X value cancels this object's own local X offset.
            m_DoubleBet._recttfBg.anchorMax = new Vector2(0.5f, 1);
            m_DoubleBet._recttfBg.anchorMin = new Vector2(0.5f, 1);
            m_DoubleBet._recttfBg.pivot = new Vector2(0.5f, 1);
            m_DoubleBet._recttfBg.localPosition = new Vector3(-transform.localPosition.x,
                                                              this.m_tfBg.localPosition.y);
            // 左按钮
            CButtonClick.SetButtonOnClick(m_DoubleBet._btnLeft, clickLeft);
            // Clicks and long presses on each side both call the same run method, so holding a
            // button repeats bettingRules.
            m_buttonclick.SetButtonOnButtonLongPress(m_DoubleBet._btnLeft, runLeft);
            // 右按钮
            CButtonClick.SetButtonOnClick(m_DoubleBet._btnRight, clickRight);
            m_buttonclick.SetButtonOnButtonLongPress(m_DoubleBet._btnRight, runRight);
        }

        /// <summary>
        /// 设置游戏状态
        /// </summary>
        /// <param name="bRunning"></param>
        public void setGameState(bool bRunning)
        {
            m_btnBet.interactable = !(bRunning);
            // Whenever the panel is up or rising, clickBet sends it down; this happens for both
            // values of bRunning.
            if (m_eMoveStatus == EMoveStatus.UP || m_eMoveStatus == EMoveStatus.UP_END)
            {
                clickBet();
            }
        }

        /// <summary>
        /// 设置押注数量
        /// </summary>
        public void SetTextBetMoney()
        {

            int[] arrBetMoney = m_gamecontrolstructure._iArrBetMoney;
            // A missing array or one of the wrong length is rebuilt from the total by halving it
            // with integer division. For example, a total of 301 gives [150, 150], and the total
            // is rewritten to 300.
            if (arrBetMoney == null || arrBetMoney.Length != 2)
            {
                int _iBetMoneyTemp = (int)(m_gamecontrolstructure._iBetMoney / 2);
                arrBetMoney = new int[2] { _iBetMoneyTemp, _iBetMoneyTemp };
                m_gamecontrolstructure._iArrBetMoney = arrBetMoney;
                m_gamecontrolstructure._iBetMoney = arrBetMoney[0] + arrBetMoney[1];
            }
            // A zero total is passed to the spin state as true and any other total as false; what
            // that flag controls lies outside this class.
            if (m_gamecontrolstructure._iBetMoney == 0)
            {
                m_gamecontrolstructure.setSpinGameState(true);

            }
            else
            {
                m_gamecontrolstructure.setSpinGameState(false);
            }
            // Shows both halves separated by " / ", for example "1,500 / 2,000"; the slash sprite
            // is registered in init for this reason.
            m_chargeneratorBetMoney.ShowWork(arrBetMoney[0].ToString("N0") + " / " + arrBetMoney[1].ToString("N0"));
        }

        /// <summary>
        /// 押注按钮的点击事件
        /// </summary>
        public void clickBet()
        {

            // Toggles direction from both the moving and the settled state, so a press during a
            // slide reverses it from the current position.
            switch (m_eMoveStatus)
            {
                case EMoveStatus.DOWN:
                case EMoveStatus.DOWN_END:
                    setMoveStatus(EMoveStatus.UP);
                    break;
                case EMoveStatus.UP:
                case EMoveStatus.UP_END:
                    setMoveStatus(EMoveStatus.DOWN);
                    break;
            }
        }

        /// <summary>
        /// 隐藏按钮
        /// </summary>
        public void SetBtnActiveFalse()
        {
            m_canvasImageBG.gameObject.SetActive(false);
        }
        /// <summary>
        /// 左边下注按钮
        /// </summary>
        public void clickLeft()
        {
            runLeft();
        }
        /// <summary>
        /// 右边下注按钮
        /// </summary>
        public void clickRight()
        {
            runRight();
        }
        /// <summary>
        /// 左按钮运行事件
        /// </summary>
        public void runLeft()
        {
            // The array is shared with the game structure, so the ref arguments change the stored
            // bets in place; the left side is the one raised.
            int[] _array_ibet_money = m_gamecontrolstructure._iArrBetMoney;
            bettingRules(ref _array_ibet_money[0], ref _array_ibet_money[1]);
        }
        /// <summary>
        /// 右按钮运行事件
        /// </summary>
        public void runRight()
        {
            int[] _array_ibet_money = m_gamecontrolstructure._iArrBetMoney;
            bettingRules(ref _array_ibet_money[1], ref _array_ibet_money[0]);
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
                m_imageTotalBetTitle.sprite = CGameControlResources.getResource("word3") as Sprite;
                m_imageTotalBetTitle.SetNativeSize();
                SetTextBetMoney();
            }
        }

        /// <summary>
        /// 下注规则
        /// </summary>
        /// <param name="_iMajor"></param>
        /// <param name="_iMinor"></param>
        private void bettingRules(ref int _iMajor, ref int _iMinor)
        {
            // Example with min 100, max 1000 and step 50, starting at [500, 500]: the major side
            // becomes 550, the sum 1050 is above 1000 so the minor side is trimmed to 450, and the
            // total is 1000. If the major side is already at the max, it wraps to 0 and the total
            // equals the minor side alone.
            if (_iMajor < m_gamecontrolstructure._iMaxBet)
            {
                changeBrttingAmount(ref _iMajor);
                changeBrttingAmount(_iMajor, ref _iMinor);
                m_gamecontrolstructure._iBetMoney = _iMinor + _iMajor;
            }
            else
            {
                _iMajor = 0;
            }

            m_gamecontrolstructure._iBetMoney = _iMinor + _iMajor;
            // The increase sound plays on every press, including the press that wraps the major
            // side to 0.
            AudioPlayer a = SoundPlayer.PlaySound(m_audioclipIncvrease, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound);
        }

        /// <summary>
        /// 押注等于最大注时，调整压注金额
        /// </summary>
        /// <param name="_iMajor"> 大的部分</param>
        /// <param name="_iMinor"> 小的部分</param>
        private void changeBrttingAmount(int _iMajor, ref int _iMinor)
        {

            // Removes one step at a time from the other side until the sum fits; for example, with
            // the major side at 1000, a minor side of 150 drops to 0 in steps of 50.
            while (_iMinor + _iMajor > m_gamecontrolstructure._iMaxBet)
            {
                _iMinor -= m_gamecontrolstructure._ileastBet;
            }

            // A minor side that ends up below the minimum bet is cleared to 0 rather than kept at
            // a value that is not allowed.
            if (_iMinor < m_gamecontrolstructure._iMinBet)
            {
                _iMinor = 0;
            }

        }

        /// <summary>
        /// 正常下注规则
        /// </summary>
        /// <param name="_iMajor"></param>
        private void changeBrttingAmount(ref int _iMajor)
        {
            // A step from 0 gives 50, which is below a minimum of 100, so the value jumps straight
            // to 100.
            _iMajor += m_gamecontrolstructure._ileastBet;
            if (_iMajor < m_gamecontrolstructure._iMinBet)
            {
                _iMajor = m_gamecontrolstructure._iMinBet;
            }
        }

        /// <summary>
        /// 设置下注背景在Y轴的位置
        /// </summary>
        /// <param name="fLocalPositionY"></param>
        private void setLocalPosition(float fLocalPositionY)
        {
            m_tfBg.localPosition = new Vector3(m_tfBg.localPosition.x, fLocalPositionY);
        }

        /// <summary>
        /// 下注背景状态
        /// </summary>
        private void changeStatus()
        {
            // Only the moving states are settled; presses on the bet button that change direction
            // go through setMoveStatus instead.
            if (m_bMoveEnd)
            {
                switch (m_eMoveStatus)
                {
                    case EMoveStatus.DOWN:
                        setMoveStatus(EMoveStatus.DOWN_END);
                        break;
                    case EMoveStatus.UP:
                        setMoveStatus(EMoveStatus.UP_END);
                        break;
                }
            }
        }

        /// <summary>
        /// 设置下注背景移动状态
        /// </summary>
        /// <param name="eMoveStatus"></param>
        private void setMoveStatus(EMoveStatus eMoveStatus)
        {
            m_eMoveStatus = eMoveStatus;
            switch (m_eMoveStatus)
            {
                case EMoveStatus.UP:
                    m_canvasImageBG.gameObject.SetActive(true);
                    m_canvasImageBG.sortingOrder = m_canvasImageBG.sortingOrder;
                    // Rising starts from the current Y and targets the background's height. The
                    // timer is not reset here, unlike the downward case.
                    m_fMinPosition = m_tfBg.localPosition.y;
                    m_fMaxPosition = m_tfBg.sizeDelta.y;
                    m_bMoveEnd = false;
                    break;
                case EMoveStatus.DOWN:
                    m_fExecutionTime = 0;
                    m_fMinPosition = m_tfBg.localPosition.y;
                    // Falling starts from the current Y and targets 0, the resting position.
                    m_fMaxPosition = 0;
                    m_bMoveEnd = false;
                    break;
            }
        }
    }
}
