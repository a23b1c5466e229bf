/*
 * Runs a two-stage bonus wheel dialog: a normal spin that awards slot 0, then a diamond wheel
 * whose result index comes from outside. initView wires callbacks and lays out the 18 slots,
 * initWheelItemData fills the normal slots, and showWheelGameOpen slides the panel in. The spin
 * button starts a chain of completion callbacks: showReward, closeParticle, showNomalReward, then
 * showDiamondWheel. onSpinDiamondWheel only invokes the owner's callback, and the result arrives
 * through spinDiamondWheel, whose chain ends in showWheelGameClose and closing the dialog. Every
 * reward step reads m_nomalWheelData, so initWheelItemData must run before the first spin.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Lobby
{
    public class CSpecialBonusRoulette : MonoBehaviour, IDlgAction
    {
        private static int ITEM_COUNT = 18;
        /// <summary>
        /// Integer division 360 / 18 gives exactly 20 degrees per slot.
        /// </summary>
        private static float ITEM_ANGLE = 360 / ITEM_COUNT;
        /// <summary>
        /// Number of extra full turns added to a spin angle: 4 × 360 = 1440 degrees.
        /// </summary>
        private static int ROTATE_ANGLE = 4;

        private static string IDLE_ANINAME = "idle";
        private static string RUN_ANINAME = "run";
        private static string SHOW_ANINAME = "show";

        [SerializeField]
        private Button m_btnSpin;
        [SerializeField]
        private Animator m_aniWheel;
        [SerializeField]
        private ParticleSystem m_particle;
        [SerializeField]
        private CWheelGameView m_wheelGameView;
        [SerializeField]
        AnimationCurve m_aniCurveScale = new AnimationCurve();
        [SerializeField]
        CLobbyRouletteItem[] m_aryRouletteItem = new CLobbyRouletteItem[ITEM_COUNT];
        [SerializeField]
        RectTransform m_rectBody;
        [SerializeField]
        Vector3 m_v3ExtruionScale = new Vector3(1.2f, 0.5f, 1);
        [SerializeField]
        float m_fWheelInTime = 1f;
        [SerializeField]
        float m_fWheelOutTime = 0.5f;
        [SerializeField]
        CWheelGameSound m_SoundMgr;
        private float m_fRanAngle;
        private DG.Tweening.Sequence m_seqTween;
        private CNomelWheelData m_nomalWheelData;

        [SerializeField, Header("鑽石輪盤")]
        private CWheelGameView m_DiamondGameView;
        [SerializeField]
        private Button m_btnDiamondSpin;
        [SerializeField]
        private Button m_btnCloseWheel;
        [SerializeField]
        CLobbyRouletteItem[] m_aryDiamondPrizeItem = new CLobbyRouletteItem[ITEM_COUNT];

        private UnityAction m_uaPlayerSpinDiamond;
        private UnityAction m_uaPlayerExit;
        /// <summary>
        /// Set by spinDiamondWheel; the starting -1 is not a valid slot, so showDiamondReward
        /// depends on a diamond spin having happened.
        /// </summary>
        private int m_iDiamondWheelResult = -1;

        public void initView(UnityAction _uaPlayerSpinDiamond, UnityAction _uaPlayerExit)
        {
            m_uaPlayerSpinDiamond = _uaPlayerSpinDiamond;
            m_uaPlayerExit = _uaPlayerExit;

            m_btnSpin.onClick.AddListener(onClickBtn);
            for (int i = 0; i < ITEM_COUNT; ++i)
            {
                m_aryRouletteItem[i].setAngle(i * ITEM_ANGLE);
                m_aryDiamondPrizeItem[i].setAngle(i * ITEM_ANGLE);
                m_aryRouletteItem[i].closeShine();
                m_aryDiamondPrizeItem[i].closeShine();
            }

            // Random.Range with ints excludes the upper bound, so the slot is 0 to 17; slot 5
            // gives 5 × 20 + 1440 = 1540 degrees.
            m_fRanAngle = ITEM_ANGLE * Random.Range(0, ITEM_COUNT) + 360 * ROTATE_ANGLE;
            m_wheelGameView.init(m_fRanAngle);
            m_wheelGameView.setBGAngle(m_fRanAngle);
            // The diamond view is initialised with exactly four whole turns rather than the random
            // angle, while its background still takes the random angle.
            m_DiamondGameView.init(360 * ROTATE_ANGLE);
            m_DiamondGameView.setBGAngle(m_fRanAngle);
            m_particle.gameObject.SetActive(false);
            // Both buttons stay disabled until showDiamondWheel enables them after the normal
            // reward.
            m_btnDiamondSpin.interactable = false;
            m_btnCloseWheel.interactable = false;
        }

        public void initWheelItemData(CNomelWheelData _nomalWheelData)
        {
            m_nomalWheelData = _nomalWheelData;
            for (int i = 0; i < ITEM_COUNT; ++i)
            {
                m_aryRouletteItem[i].setItem(m_nomalWheelData.m_listDataItem[i].m_eItemType, m_nomalWheelData.m_listDataItem[i].m_iVaule);
            }
            m_btnSpin.interactable = true;
        }


        public void showWheelGameOpen()
        {
            // The body starts 1280 units below and rises to 0 while scaling along the curve;
            // startWheelGame marks the dialog opened only once this sequence completes.
            m_rectBody.localPosition = new Vector3(0, -1280, 0);
            this.gameObject.SetActive(true);
            m_seqTween = DOTween.Sequence();
            m_seqTween.Append(m_rectBody.DOLocalMoveY(0, m_fWheelInTime).SetEase(Ease.InOutBack))
                .Join(m_rectBody.DOScale(m_v3ExtruionScale, m_fWheelInTime).SetEase(m_aniCurveScale))
                .OnComplete(startWheelGame);
        }

        void startWheelGame()
        {
            this._DlgInfo._bOpened = true;
        }

        void OnDestroy()
        {
            if (m_seqTween != null)
                m_seqTween.Kill();
            Resources.UnloadUnusedAssets();
        }

        void onClickBtn()
        {
            // Re-enabled only by initWheelItemData, so the normal wheel spins once per fill.
            m_btnSpin.interactable = false;
            m_wheelGameView.showWheelRotate(showReward);
            m_aniWheel.SetTrigger("triNormalRun");
            m_SoundMgr.playSound(CWheelGameSound.ESound.SPIN);
            m_SoundMgr.playSound(CWheelGameSound.ESound.ROLL);
        }

        void showReward()
        {
            // The normal wheel's prize is slot 0, both for this glow and for the reward in
            // showNomalReward.
            m_aryRouletteItem[0].openShine();
            m_particle.gameObject.SetActive(true);
            m_particle.Play();
            m_aniWheel.SetTrigger("triNormalShow");
            m_SoundMgr.stopSound(CWheelGameSound.ESound.ROLL);
            m_SoundMgr.playSound(CWheelGameSound.ESound.WIN);
            // After 1.5 seconds the particles stop and the reward box runs, continuing the chain.
            Tween tweenShowBonus = DOVirtual.DelayedCall(1.5f, closeParticle);
        }

        void closeParticle()
        {
            m_particle.Stop();
            showNomalReward();
        }
        void showNomalReward()
        {
            CUIRewardBox.addItem((int)m_nomalWheelData.m_listDataItem[0].m_eItemType, (uint)m_nomalWheelData.m_listDataItem[0].m_iVaule);
            // showDiamondWheel runs when the reward animation ends; slot 0's number transform is
            // passed to that animation.
            CUIRewardBox.showJustWashAni(showDiamondWheel, m_aryRouletteItem[0].getNumTransform());
        }

        void showDiamondWheel()
        {
            m_SoundMgr.playSound(CWheelGameSound.ESound.START_DIAMOND);
            for (int i = 0; i < ITEM_COUNT; ++i)
            {
                // Diamond slots keep the normal slots' types, with values scaled by the odds.
                m_aryDiamondPrizeItem[i].setItem(m_nomalWheelData.m_listDataItem[i].m_eItemType, m_nomalWheelData.getDiamondWheelMoney(i));
            }
            m_btnDiamondSpin.interactable = true;
            m_btnCloseWheel.interactable = true;
            m_aniWheel.SetTrigger("triLevelUp");
        }

        /// <summary>
        /// Nothing happens without a registered callback.
        /// </summary>
        public void onSpinDiamondWheel()
        {
            if (m_uaPlayerSpinDiamond != null)
            {
                m_SoundMgr.playSound(CWheelGameSound.ESound.SPIN);
                m_uaPlayerSpinDiamond();
            }
        }

        public void spinDiamondWheel(int _iDiamondResultIndex)
        {
            m_btnDiamondSpin.interactable = false;
            m_btnCloseWheel.interactable = false;
            m_iDiamondWheelResult = _iDiamondResultIndex;
            // The end angle is minus the index times 20, so index 3 gives -60 degrees. The index
            // must be 0 to 17 because the reward step uses it on the 18-item array.
            m_DiamondGameView.setEndEngle(-m_iDiamondWheelResult * 20);
            m_DiamondGameView.showWheelRotate(onDiamondWheelStop);
            m_aniWheel.SetTrigger("triDiamondRun");
            m_SoundMgr.playSound(CWheelGameSound.ESound.ROLL_DIAMOND);
        }

        void onDiamondWheelStop()
        {
            m_SoundMgr.playSound(CWheelGameSound.ESound.WIN_DIAMOND);
            m_aniWheel.SetTrigger("triDiamondShow");
            Tween tweenShowBonus = DOVirtual.DelayedCall(1.5f, showDiamondReward);
        }

        void showDiamondReward()
        {
            CUIRewardBox.addItem((int)m_nomalWheelData.m_listDataItem[m_iDiamondWheelResult].m_eItemType, (uint)m_nomalWheelData.getDiamondWheelMoney(m_iDiamondWheelResult));
            CUIRewardBox.showJustWashAni(onDiamondRewardShowEnd, m_aryDiamondPrizeItem[m_iDiamondWheelResult].getNumTransform());
        }

        void onDiamondRewardShowEnd()
        {
            m_btnCloseWheel.interactable = true;
            showWheelGameClose();
        }

        public void onDiamondExitClick()
        {
            CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLOSE_BUTTON);
            if (m_uaPlayerExit != null)
            {
                m_uaPlayerExit();
            }
        }

        /// <summary>
        /// Re-enables the diamond spin and close buttons without touching any other state.
        /// </summary>
        public void reOpenBtns()
        {
            m_btnDiamondSpin.interactable = true;
            m_btnCloseWheel.interactable = true;
        }

        /// <summary>
        /// Close is disabled first so it cannot be pressed during the 1280-unit slide down; the
        /// dialog closes only after the slide completes.
        /// </summary>
        public void showWheelGameClose()
        {
            m_btnCloseWheel.interactable = false;
            m_seqTween = DOTween.Sequence();
            m_seqTween.Append(m_rectBody.DOLocalMoveY(-1280, m_fWheelOutTime).SetEase(Ease.InOutBack))
                .OnComplete(onWheelColse);
        }

        private void onWheelColse()
        {
            CloseDlg();
        }



        #region _DlgInfo
        private IDialog m_DlgInfo;
        public IDialog _DlgInfo
        {
            get { return m_DlgInfo; }
            set { m_DlgInfo = value; }
        }
        #endregion

        #region IDlg method
        public void run()
        {
            // Stays not opened until the opening slide finishes in startWheelGame.
            this._DlgInfo._bOpened = false;
            CWheelGameMgr.Instance.registerView(this);
        }

        public void close()
        {
            GameObject.Destroy(this.gameObject);
        }

        #endregion

        /// <summary>
        /// Unregisters from the wheel manager before asking the dialog manager to close this
        /// dialog.
        /// </summary>
        private void CloseDlg()
        {
            CWheelGameMgr.Instance.unRegisterView();
            bool isSuccuss = DialogMgr.CloseDialog(_DlgInfo);
        }

        public bool canBeForcedOff()
        {
            return true;
        }

        public void onCloseDialogByReturnButton()
        {
        }
    }
}
