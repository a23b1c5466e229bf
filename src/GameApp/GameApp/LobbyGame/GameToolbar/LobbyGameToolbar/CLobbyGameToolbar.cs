#define TESTSCALE

using System;
using UnityEngine;
using UnityEngine.UI;
using UITools;
using Lobby.EnhanceScroll;
using Public.RecordStatus;
using Lobby.FreeSpin;
using Lobby.GameExperience;

namespace Lobby
{
    public class CLobbyGameToolbar : MonoBehaviour
    {
        [SerializeField]
        GameObject m_goNoticePrefab = null;
        [SerializeField]
        GameObject m_goBannerPrefab = null;
        [SerializeField]
        GameObject m_goRewardAniPrefab = null;
        [SerializeField]
        GameObject m_prefabCouponBtn = null;
        [SerializeField]
        GameObject m_prefabLottoEntrance = null;
        [SerializeField]
        GameObject m_prefabWheelEneter = null;
        [SerializeField]
        GameObject m_prefabFreenSpinEntrane = null;
        [SerializeField]
        GameObject m_prefabGameExperienceEntrance = null;
        [SerializeField]
        GameObject m_prefabEnhanceScroll = null;
        [SerializeField]
        GameObject m_goPiggyBankPrefab = null;

        [SerializeField]
        Transform m_tfNotice = null;
        [SerializeField]
        Transform m_tfBanner = null;
        [SerializeField]
        Transform m_tfRewardAni = null;
        [SerializeField]
        Transform m_tfCouponBtn = null;
        [SerializeField]
        Transform m_tfEnhanceScroll = null;
        [SerializeField]
        Transform m_tfPiggyBank = null;

        [SerializeField]
        RectTransform m_rectTrnasDynamic = null;

        public Button m_btnHome = null;
        //pure lobby scene
        [SerializeField]
        Button m_btnPlayerInfo = null;

        //game scene
        [SerializeField]
        Button m_btnBuy = null;
        [SerializeField]
        Button m_btnSystem = null;

        //lobby and game
        [SerializeField]
        Button m_btnWorldRanking = null;
        [SerializeField]
        Button m_btnMail = null;
        [SerializeField]
        Button m_btnDaily = null;
        [SerializeField]
        Button m_btnSocial = null;

        [SerializeField]
        UICharGenerator m_charGeneratorMoney = null;
        [SerializeField]
        UICharGenerator m_charGeneratorGamePoint = null;
        [SerializeField]
        JPView m_JPView = null;
        [SerializeField]
        public Image m_couponTip = null;


        [SerializeField]
        RectTransform m_rectTransDownBar = null;
        [SerializeField]
        RectTransform m_rectTransDownBarDynamic = null;

        public CLobbyToolbarPingingTip m_pingingTipMgr = null;

        [HideInInspector]
        public CWheelEntrance m_wheelEntrance = null;

        [HideInInspector]
        public CLottoEntrance m_lottoEntrance = null;

        CEnhanceScrollMgr m_enhanceScrollMgr = null;
        //---------------------------------------------------------------------------------
        //menu--
        public CLottoCollect m_lottoCollectAni = null;

        public GameObject[] m_aryPrefabEvent;
        //---------------------------------------------------------------------------------


        #region View Wash
        bool m_bLockViewWashing = false;

        uint m_iMoneyInView;
        uint m_iMoneyUpdateBuffer;
        uint m_iDiamondUpdateBuffer;
        #endregion

        static CLobbyGameToolbar m_toolbar = null;
        public static uint _iMoneyInView
        {
            get { return m_toolbar.m_iMoneyInView; }
        }

        #region Toolbar Init Functions
        void Awake()
        {
            CGameMgr._instacne.UIMgr.m_gameToolbar = this;
            m_toolbar = this;
            setDynamicCanvasPos();
            CreateIntanceEnhanceScroll();
            CreateIntanceWheelEnter();
            CreateIntanceLottoenter();
           
            BannerInit();

            NoticeInit();
            RewardAniInit();
            CouponBtnInit();
            PiggyBankInit();
        }


        void Start()
        {
            m_btnPlayerInfo.onClick.AddListener(delegate { onClickBtn(m_btnPlayerInfo.gameObject); });

            m_btnHome.onClick.AddListener(delegate { onClickBtn(m_btnHome.gameObject); });

            m_btnBuy.onClick.AddListener(delegate { onClickBtn(m_btnBuy.gameObject); });

            m_btnSystem.onClick.AddListener(delegate { onClickBtn(m_btnSystem.gameObject); });

            m_btnWorldRanking.onClick.AddListener(delegate { onClickBtn(m_btnWorldRanking.gameObject); });

            m_btnMail.onClick.AddListener(delegate { onClickBtn(m_btnMail.gameObject); });

            m_btnDaily.onClick.AddListener(delegate { onClickBtn(m_btnDaily.gameObject); });

            m_btnSocial.onClick.AddListener(delegate { onClickBtn(m_btnSocial.gameObject); });

            m_wheelEntrance.m_wheelBtn.onClick.AddListener(delegate { onClickBtn(m_wheelEntrance.m_wheelBtn.gameObject); });

            m_lottoEntrance.m_btnLotto.onClick.AddListener(delegate { onClickBtn(m_lottoEntrance.m_btnLotto.gameObject); });


            m_couponTip.gameObject.SetActive(true);

            m_JPView.Init();

            CToolBarNoticeData._instacne.init();

            //加入活动监听
            CFestivalActivitesDataMgr._instance.addDelegateActiviteBanner(onOpenValentineBaner);
            CFestivalActivitesDataMgr._instance.AddDelegateValentineDay_RevPrizeEnd(onOpenVlentineGame);
            
            //加入徽章icon下载回应
            CIconDownloadMgr.getInstance().AddDelegateIconData(onLoadAchievementIconEnd);
        }

        void OnDestroy()
        {
            CCoinAniMgr.Instance.onToolBarDestory();

            CIconDownloadMgr.getInstance().removeDelegateIconData(onLoadAchievementIconEnd);

            CGameMgr._instacne.UIMgr.m_gameToolbar = null;
            m_toolbar = null;
        }



        void setDynamicCanvasPos()
        {
            m_rectTrnasDynamic.anchorMin = new Vector2(0.5f, 0.5f);
            m_rectTrnasDynamic.anchorMax = new Vector2(0.5f, 0.5f);
            m_rectTrnasDynamic.pivot = new Vector2(0.5f, 0.5f);
            m_rectTrnasDynamic.localPosition = Vector3.zero;
        }

        void CreateIntanceLottoenter()
        {
            GameObject goFreeSpinG = AddPrefabToEnhanceScroll(m_prefabLottoEntrance);
            m_lottoEntrance = goFreeSpinG.GetComponent<CLottoEntrance>();
        }

        void CreateIntanceWheelEnter()
        {
            GameObject goWheel = AddPrefabToEnhanceScroll(m_prefabWheelEneter);
            m_wheelEntrance = goWheel.GetComponent<CWheelEntrance>();
        }

        public void CreateIntaceFreenSpinEnter()
        {
            if (null == CLobbyFreeSpinButtonMgr.m_freeSpinBtnMgr)
            {
                GameObject goFreeSpinEntrance = AddPrefabToEnhanceScroll(m_prefabFreenSpinEntrane);
            }
        }

        public void CreateIntanceGameExperienceEnter()
        {
            if (null == GameExperienceButtonMgr.m_GameExperienceBtnMgr)
            {
                GameObject goGameExperienceEntrance = AddPrefabToEnhanceScroll(m_prefabGameExperienceEntrance);
            }
        }

        void CreateIntanceEnhanceScroll()
        {
            GameObject goEnhanceScroll = GameObject.Instantiate(m_prefabEnhanceScroll, m_tfEnhanceScroll) as GameObject;
            m_enhanceScrollMgr = goEnhanceScroll.GetComponent<CEnhanceScrollMgr>();
        }

        void NoticeInit()
        {
            GameObject goNotice = GameObject.Instantiate(m_goNoticePrefab, m_tfNotice, false) as GameObject;
        }

        void BannerInit()
        {
            GameObject goBanner = GameObject.Instantiate(m_goBannerPrefab, m_tfBanner, false) as GameObject;
        }

        void RewardAniInit()
        {
            GameObject goRewardAni = GameObject.Instantiate(m_goRewardAniPrefab, m_tfRewardAni, false) as GameObject;
            CCoinAniMgr.Instance.preCreateRewardCoin();
        }

        void PiggyBankInit()
        {
            GameObject goPiggyBank = GameObject.Instantiate(m_goPiggyBankPrefab, m_tfPiggyBank, false) as GameObject;
        }

        void CouponBtnInit()
        {
            GameObject goCoupon = GameObject.Instantiate(m_prefabCouponBtn, m_tfCouponBtn, false) as GameObject;
        }


        #endregion

        #region ValentineDay

        void onOpenValentineBaner()
        {
            DialogViewSetUp.openLobbyEventBanner();
        }

        void onOpenVlentineGame()
        {
            DlgInfo dlg = DialogViewSetUp.openLobbyEventGame();
        }

        #endregion


        #region Button Functions
        public void onExitToLobby()
        {
            setEnterGame(false);
            int iServiceNo = CGameDataMgr.getGameNoToServiceNo();
            XMain.m_instance.removeService(iServiceNo);
        }

        void onClickBtn(GameObject obj)
        {
            if (!XMain.m_instance.m_bTestMode && DialogMgr._eCurrentScene == EExcutedScene.LOBBYMAP)
            {
                if (LobbyMap.SectorController._Instance.IsRolling())
                    return;
            }

            if (m_btnHome.gameObject == obj)
            {
                onClickExitGame();
            }
            else if (m_btnSystem.gameObject == obj)
            {
                CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_FUNCTION);
                DlgInfo dlg = DialogViewSetUp.openLobbySetting();
            }
            else if (m_btnBuy.gameObject == obj)
            {
                CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_FUNCTION);
                if (DialogMgr._eCurrentScene == EExcutedScene.GAME)
                {
                    //打开购买商店在GAME界面是不能被执行的
                    //而此刻必须将做购买是否能立刻执行的分界点放到CLobbyGameToolbar
                    //using public interface for doing:
                    setWaitGameEndOpenBuyStroe();
                }
                else
                {
                    DlgInfo buydlg = DialogViewSetUp.openLobbyBuy();
                }
            }
            else if (m_btnPlayerInfo.gameObject == obj)
            {
                CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_FUNCTION);
                openSlefInfoDialog(EPriority.NORMAL, false);
            }
            else if (m_btnMail.gameObject == obj)
            {
                CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_FUNCTION);
                Mail.CMailMgr._instance.Initial();
            }
            else if (m_btnWorldRanking.gameObject == obj)
            {
                CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_FUNCTION);
                WorldRanking.CWorldRankMgr._instance.openRank();
            }
            else if (m_btnDaily.gameObject == obj)
            {
                CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_FUNCTION);

                CLobbyToolbarPingingTipMgr.setToolBarUpTip(CLobbyToolbarPingingTipMgr.E_LOBBY_PINYING.DIALY_MISSION, false);
                CMissionMgr.Instance.loadMissionView();
            }

            else if (m_btnSocial.gameObject == obj)
            {
                CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_FUNCTION);
                DialogViewSetUp.openSocial();
            }
            else if (m_wheelEntrance.m_wheelBtn.gameObject == obj)
            {
                CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_FUNCTION);
#if TESTSCALE
				if (CGameMgr._instacne._playerMgr._iWheelPlayCount >= 6)  //限制免费次数
				{
					UILoading.ShowSimple();  //lock screen to prevent repetitive clicks
					byte[] message = { 251, 3 };
					XMain.sendMessage(message);
				}
				else if (CGameMgr._instacne._playerMgr._bEnableWheelGame)
				{
					onSendEnterWheel();
				}
				else  //冷却加速
				{
					onEnterWheelSpeedUp();
				}
#endif
            }

            else if (m_lottoEntrance.m_btnLotto.gameObject == obj)
            {
                CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_FUNCTION);
                UILoading.ShowSimple();  //lock screen to prevent repetitive clicks
                DlgInfo dlg = DialogViewSetUp.openLobbyLotto(onClickExitGame);
            }
        }

        public void setWaitGameEndOpenBuyStroe()
        {
            if (CBlackBoardMode.getObjectStatus(ERecordObject.WAIT_GAME_END_OPEN_BUY_STORE) == ERecordStatus.NONE)
            {
                CBlackBoardMode.setObjectStatus(ERecordObject.WAIT_GAME_END_OPEN_BUY_STORE, ERecordStatus.WAITING);
            }
        }

        void onSendEnterWheel()
        {
            UILoading.ShowSimple();  //lock screen to prevent repetitive clicks
            byte[] message = { 251, 1 };
            XMain.sendMessage(message);
        }

        public void onClickExitGame()
        {
            if(!m_btnHome.IsInteractable())
            {
                return;
            }

            if (CLotto.isShowLotto())
            {
                if (CLotto.AskClose())
                {
                    CLotto.Close();
                }
            }
            else if (WorldRanking.CWorldRankMgr._instance.bIsShowRank)
            {
                WorldRanking.CWorldRankMgr._instance.Close();
            }

            else
            {
                CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_FUNCTION);
                onExitToLobby();
            }

        }
        #endregion


        #region Achievement Icon DownLoad

        void onLoadAchievementIconEnd(Utility.Data.ADataConverterPackage<Utility.Data.CDownloadData.DataStructure, WWW>.Data data)
        {
            if (!data.m_result.m_sFileName.Contains("icon_acht"))
                return;

            string _sTempIdName = data.m_result.m_sFileName.Replace("icon_acht", string.Empty);
            int _iTempItemId;

            int.TryParse(_sTempIdName, out _iTempItemId);

            Texture2D _temptex = data.m_result.m_www.texture;
            Sprite _sprTemp = Sprite.Create(_temptex,
                                    new Rect(0.0f, 0.0f, _temptex.width, _temptex.height),
                                    Vector2.zero);

            if (null != _sprTemp)
            {
                string message = CMessageLibrary.GetSystemMsg(1216);
                NotificationLogger.Data toastData = new NotificationLogger.Data(message, NotificationLogger.Data.EType.NONE, _sprTemp);
                NotificationLogger._instance.addWaitQueueData(toastData);
            }
        }

        #endregion


        #region public static function Section

        public static void showLottoRewardEffect()
        {
            if (null != m_toolbar)
            {
                DialogMgr.ScreenLock();

                m_toolbar.m_lottoCollectAni.playLottoCollectAni(delegate ()
                {
                    DialogMgr.ScreenUnLock();

                    byte[] message = { 10, 255 };
                    XMain.sendMessage(message);
                });
            }
        }

        public static void onEnterWheelSpeedUp()
        {
            UILoading.ShowSimple();  //lock screen to prevent repetitive clicks
            if (null == CGameMgr._instacne._playerMgr.m_byteArraySpeedUpInfo)
            {
                byte[] message = { 251, 10, 0 };
                XMain.sendMessage(message);
            }
            else
            {
                DlgInfo dlg = DialogViewSetUp.openWheelSpeedUp();
            }
        }

        public static void openSlefInfoDialog(EPriority _ePriority, bool _bOverLayer = false)
        {
            if (null == m_toolbar)
                return;

            //使用新的PlayerInfoDialog打开
            DlgInfo dlg = DialogViewSetUp.openLobbyPlayerInfoData(_ePriority, _bOverLayer);
        }

        public void setEnterGame(bool bEnter)
        {
            Lobby.m_lobby.m_bEnterGame = bEnter;
            m_btnHome.gameObject.SetActive(bEnter);
            m_btnHome.interactable = bEnter;

            m_btnPlayerInfo.gameObject.SetActive(!bEnter);
            m_btnPlayerInfo.interactable = !bEnter;

            m_JPView.gameObject.SetActive(!bEnter);

            m_rectTransDownBar.gameObject.SetActive(!bEnter);
            m_rectTransDownBarDynamic.gameObject.SetActive(!bEnter);

            if (!bEnter)
            {
                if (LobbyMap.SectorController._Instance != null)
                    LobbyMap.SectorController._Instance.switchMapMusic();
            }

            m_tfBanner.gameObject.SetActive(!bEnter);

            CCouponLobbyButton.RefeshUI();
        }

        public static void refeshConponTip()
        {
            if (null != m_toolbar)
                m_toolbar.m_couponTip.gameObject.SetActive(CCouponMgr._instance.m_eStatus == CCouponMgr.E_STATUS.COUPON_NOUSED && true);
        }

        public void setBtnHomeEnable(bool bEnable)
        {
            m_btnHome.interactable = bEnable;
        }
        public void setBtnBuyEnable(bool bEnable)
        {
            m_btnBuy.interactable = bEnable;
        }
        #endregion

        #region EnhanceScroll
        public GameObject AddPrefabToEnhanceScroll(GameObject _prefab)
        {
            if (null == m_enhanceScrollMgr)
            {
                Debug.LogError("m_enhanceScrollMgr 未生成");
            }
            GameObject _goRetItem = m_enhanceScrollMgr.AddPrefabToScroll(_prefab);
            return _goRetItem;
        }

        public void removeEnhanceScrollItem(GameObject _removeItem)
        {
            if (null == _removeItem)
                return;
            m_enhanceScrollMgr.removeScrollItem(_removeItem);
        }
        #endregion

        #region Wash View
        public static void updateToolBarInfo()
        {
            if (null == m_toolbar)
                return;

            m_toolbar.fetchServerWashUpdate();

            if (false == m_toolbar.m_bLockViewWashing)
            {
                if (null != m_toolbar.m_charGeneratorMoney)
                {
                    m_toolbar.m_charGeneratorMoney.ShowWork(m_toolbar.m_iMoneyUpdateBuffer.ToString("n0"));
                    m_toolbar.m_iMoneyInView = m_toolbar.m_iMoneyUpdateBuffer;
                }

                if (null != m_toolbar.m_charGeneratorGamePoint)
                    m_toolbar.m_charGeneratorGamePoint.ShowWork(m_toolbar.m_iDiamondUpdateBuffer.ToString("n0"));
            }
        }

        void fetchServerWashUpdate()
        {
            m_iMoneyUpdateBuffer = (uint)CGameMgr._instacne._playerMgr._iMoney;
            m_iDiamondUpdateBuffer = (uint)CGameMgr._instacne._playerMgr._iGamePoint;
        }

        public static void updateGameViewMoney(uint _iMoney)
        {
            if (m_toolbar.m_bLockViewWashing)
            {
                m_toolbar.m_charGeneratorMoney.ShowWork(_iMoney.ToString("n0"));
                m_toolbar.m_iMoneyInView = _iMoney;
            }
        }

        public static void updateGameViewDiamond(uint _iDiamond)
        {
            if (m_toolbar.m_bLockViewWashing)
            {
                m_toolbar.m_charGeneratorGamePoint.ShowWork(_iDiamond.ToString("n0"));
            }
        }

        public static void changeLockViewStatus(bool _bLockWashView)
        {
            m_toolbar.m_bLockViewWashing = _bLockWashView;
            if (false == _bLockWashView)
            {
                m_toolbar.refeshFinalBufferUpdate();
            }
        }

        void refeshFinalBufferUpdate()
        {
            m_charGeneratorMoney.ShowWork(m_iMoneyUpdateBuffer.ToString("n0"));
            m_charGeneratorGamePoint.ShowWork(m_iDiamondUpdateBuffer.ToString("n0"));
            m_iMoneyInView = m_iMoneyUpdateBuffer;
        }
        #endregion

    }
}
