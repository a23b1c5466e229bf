/*
 * Hosts a reel game in the GameInstance framework. CustomInit queues the game-control, win-effect
 * and big-win prefabs plus the videos, and registers a wait matter for each.
 * OnObtainGameControlCallback wires the control bar, the view and the bonus controller. A play
 * click starts the reels and sends bet packet 21. NetworkHandle handles command 11 (initial board)
 * and command 21 (result); the result is parsed with the LineCheck method, and LineCheckOver
 * passes the wins to the view. The view's callbacks then lead through BarStop, CallBonus/BonusOver
 * and finally WinAniOver, which settles the score and clears the round totals.
 */
using UnityEngine;
using Public;
using Utility.Data;
using RecordStatus = Public.RecordStatus;

namespace GameService023
{
    public class GameServiceMain : GameInstance
    {
        private static GameServiceMain _instance;
        public static GameServiceMain Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType(typeof(GameServiceMain)) as GameServiceMain;
                }
                return _instance;
            }
        }

        [SerializeField]
        private GameServiceView m_GameView;
        [SerializeField]
        private SoundMgr m_SoundMgr;
        [SerializeField]
        private BonusController m_BonusController;
        [SerializeField]
        private GameObject m_goGameVideoMgr;

        private Video_Play.GameVideoMgr m_GameVideoMgr;
        private CGameControlMgr m_GameControlMgr;
        /// <summary>
        /// Holds GameData.Instance, taken when this component is created; every handler below reads
        /// and writes that shared object.
        /// </summary>
        private GameData m_GameData = GameData.Instance;
        private LineCheck m_LineCheck = new LineCheck();

        public void OnPlayClick()
        {
            m_GameView.StartRun();
            // The reels start before the bet goes out. The bet is sent as one byte in units of
            // 100, so a bet of 1000 becomes 10.
            GameNetworkMgr.Current.su(new byte[] { 21, (byte)(m_GameControlMgr._iBetMoney / 100) });
        }

        public override void gameInitialData(byte[] data)
        {
        }

        public override void backToSelector()
        {
        }

        public override void initEventSymbolSprite()
        {
        }

        public override void NetworkHandle(ref byte[] data)
        {
            switch (data[0])
            {
                //初始盤面
                case 11:
                    RevInitial(data);
                    break;
                //遊戲結果
                case 21:
                    // The current bet is copied before parsing, so the line check and the bonus
                    // use the bet that was active when this result arrived.
                    m_GameData.m_iBetMoney = m_GameControlMgr._iBetMoney;
                    m_GameData.ParseData(data, LineCheck);
                    break;
            }
        }

        /// <summary>
        /// 初始盤面: 20格 (icon + 1), 一列五格
        /// </summary>
        private void RevInitial(byte[] Data)
        {
            int[] iAryIcon = new int[20];
            for (int i = 0; i < iAryIcon.Length; i++)
            {
                // For i = 0..19 this reads Data[1 + (i % 4) * 5 + i / 4], so the packet holds four
                // rows of five while the array is filled column by column. For example, i = 5
                // reads Data[7]. The - 1 turns icon ids into 0-based values.
                iAryIcon[i] = Data[1 + i % 4 * 5 + i / 4] - 1;
            }
            m_GameView.InitBarData(iAryIcon);
            m_GameData.SetSpareData(iAryIcon);
        }

        private void LineCheck()
        {
            // LineCheckOver receives the computed win data when the check finishes.
            m_LineCheck.CheckData(m_GameData.m_iBetMoney, m_GameData.m_ResultData, LineCheckOver);
        }

        private void LineCheckOver(GameData.AllWinData _AllWinData)
        {
            m_GameData.CheckData(_AllWinData);
            m_GameView.SetResult(m_GameData.m_ResultData);
        }

        private void BarStop()
        {
            m_GameView.PlayWinAni(m_GameData.m_AllWinData);
        }

        private void WinAniOver()
        {
            // The payout shown is the server win plus any bonus added during this round; both
            // totals are then zeroed for the next spin.
            m_GameView.SettleScore((int)m_GameData.iServerMoney + m_GameData.m_iBonusMoney);
            m_GameData.m_iTotalMoney = 0;
            m_GameData.m_iBonusMoney = 0;
        }

        private void CallBonus()
        {
            m_BonusController.Initial(m_GameData.m_ResultData.m_btBonusData, m_GameData.m_iBetMoney, BonusOver);
        }

        private void BonusOver(int _iBonusMoney)
        {
            // The bonus is added rather than assigned, so amounts build up until WinAniOver clears
            // them.
            m_GameData.m_iBonusMoney += _iBonusMoney;
            m_GameView.BonusBack(_iBonusMoney);
        }

        public override void CustomInit()
        {
            // The video manager comes from a prefab, and its load-complete hook forwards to the
            // view's InitVideoUrl.
            m_GameVideoMgr = Instantiate(m_goGameVideoMgr).GetComponent<Video_Play.GameVideoMgr>();
            m_GameVideoMgr.m_LoadVideoComplete = m_GameView.InitVideoUrl;
            // The win-effect, big-win and OTHER matters are completed by the callbacks below;
            // OTHER stands for the videos.
            addWaitMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_GAME_CONTORL);
            addWaitMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_WIN_EFFECT);
            addWaitMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_BIG_WIN_EFFECT);
            addWaitMatter(RecordStatus.EDeliveryRelayStation.OTHER);

            // The chain holds three prefab bundles; the video manager adds its downloads with
            // OnVideoCallback, and the whole chain is then handed to CExcutionStatusManager for
            // the game scene.
            CDataProcessingChain dataProc = new CDataProcessingChain(UILoading.ELoadType.NONE, false);
            dataProc.addData(new CAssetBundleData("preUIGameControl", CAssetBundleEnum.EDownloadCompleteType.PREFAB, setGameControlMgr));
            dataProc.addData(new CAssetBundleData("preUIWinEffect", CAssetBundleEnum.EDownloadCompleteType.PREFAB, OnWinEffectCallback));
            dataProc.addData(new CAssetBundleData("preUIBigWin", CAssetBundleEnum.EDownloadCompleteType.PREFAB, OnBigWinCallback));
            m_GameVideoMgr.AddDownloadGameVideoChain(dataProc, OnVideoCallback);
            CExcutionStatusManager._Instance.addData(dataProc, CExcutionStatusManager.ESceneType.GAME);
        }

        private void OnWinEffectCallback(ADataConverterPackage<GameObject, GameObject>.Data data)
        {
            m_GameView.SetWinEffect(data.m_result);
            completeMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_WIN_EFFECT);
        }

        private void OnBigWinCallback(ADataConverterPackage<GameObject, GameObject>.Data data)
        {
            m_GameView.SetBigWin(data.m_result);
            completeMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_BIG_WIN_EFFECT);
        }

        private void OnVideoCallback()
        {
            m_GameVideoMgr.LoadGameVideo();
            completeMatter(RecordStatus.EDeliveryRelayStation.OTHER);
        }

        protected override void OnObtainGameControlCallback(GameObject _go)
        {
            // m_GameControlStructure is cast here. OnPlayClick reads m_GameControlMgr._iBetMoney,
            // so this has to run before any play click.
            m_GameControlMgr = (CGameControlMgr)m_GameControlStructure;
            m_GameControlMgr.SetCanvasCamera(m_GameCamera);
            m_GameControlMgr.gamehelp = m_gamehelp;
            m_GameControlMgr.onStartGame.AddListener(OnPlayClick);
            m_GameVideoMgr.Initial();

            // These view events drive a round after the result: reels stop → BarStop, bonus
            // request → CallBonus, win animation done → WinAniOver.
            m_GameView.m_BarStopCallBack += BarStop;
            m_GameView.m_WinAniCallBack += WinAniOver;
            m_GameView.m_CallBonus += CallBonus;
            m_GameView.Initial(m_GameControlMgr);
            m_GameView.SetSoundMgr(m_SoundMgr);
            m_BonusController.SetCanvasCamera(m_GameCamera);
            m_LineCheck.Initial();
        }
    }
}
