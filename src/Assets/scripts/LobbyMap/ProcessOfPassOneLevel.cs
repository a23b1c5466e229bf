/*
 * Plays the sequence that follows a level clear on the lobby map, one step at a time: star
 * animation, then reward dialog, then unlock animation. Packets for each step are stored by index
 * in a three-slot buffer. After StartWork, Update checks every frame and starts the chain once the
 * first ProcessLength slots are filled and the lobby map is the current scene. Each step passes
 * NextStep as its completion callback, or calls it at once when skipped. The enum value advances
 * until the default branch reaches Finish, which clears the buffer, restores the default length
 * and releases any screen lock.
 */
using System.Collections.Generic;

namespace LobbyMap
{
    /// <summary>
    /// 過關後在大廳地圖依序播放：星星累積動畫、過關獎勵、解鎖新關卡動畫。
    /// 各步驟的封包先放進緩衝(0:過關 1:獎勵 2:新關卡)，封包到齊且回到大廳地圖時才開始播放
    /// </summary>
    public class ProcessOfPassOneLevel
    {
        /// <summary>
        /// The unlock step runs only when SetProcessLength has raised the length above this value.
        /// </summary>
        private const int DEFAULT_PROCESS_LENGTH = 2;       // 過關 + 獎勵；有新關卡時為 3

        private static ProcessOfPassOneLevel m_Instance = null;
        public static ProcessOfPassOneLevel _Instance
        {
            get
            {
                if (m_Instance == null)
                    m_Instance = new ProcessOfPassOneLevel();
                return m_Instance;
            }
        }

        /// <summary>
        /// SetProcessLength must not go above 3, the slot count, because Update indexes slots up to
        /// the process length.
        /// </summary>
        private byte[][] m_aryMsgPacket = new byte[3][];
        private int m_iProcessLength = DEFAULT_PROCESS_LENGTH;
        /// <summary>
        /// Set by StartWork and cleared just before Begin, so one StartWork call starts the chain
        /// at most once.
        /// </summary>
        private bool m_bWaitPacket = false;
        private bool m_bShowStars = false;
        private bool m_bScreenLock = false;
        /// <summary>
        /// NONE means idle; any other value means a sequence is running, and that stops both Update
        /// and NoWait_DirectlyWork from starting another one.
        /// </summary>
        private EProcessType m_eProcess = EProcessType.NONE;

        public void SetProcessLength(int iLength)
        {
            m_iProcessLength = iLength;
        }

        public int ProcessLength()
        {
            return m_iProcessLength;
        }

        /// <summary>
        /// index is 0, 1 or 2; RunStep reads the stored array later and Finish releases it.
        /// </summary>
        public void SetMsgPacketToBuffer(int index, byte[] data)
        {
            m_aryMsgPacket[index] = data;
        }

        // 等封包到齊後播放；bShowStars 為 false 時(在遊戲中已播過)不播星星動畫
        public void StartWork(bool bShowStars)
        {
            m_bShowStars = bShowStars;
            m_bWaitPacket = true;
        }

        // 不等封包，直接播放已有的步驟
        public void NoWait_DirectlyWork()
        {
            // Clearing the flag stops a later Update from starting the chain again after this run
            // finishes.
            m_bWaitPacket = false;
            // Skipped while a sequence is already running; RunStep passes over any step whose
            // packet is missing.
            if (m_eProcess == EProcessType.NONE)
                Begin();
        }

        // 鎖住地圖直到整個流程結束
        public void ScreenLock()
        {
            m_bScreenLock = true;
            DialogMgr.ScreenLock();
        }

        public void Update()
        {
            // Returns early every frame until StartWork has been called, nothing is playing and
            // the lobby map is the active scene.
            if (!m_bWaitPacket || m_eProcess != EProcessType.NONE || DialogMgr._eCurrentScene != EExcutedScene.LOBBYMAP)
                return;

            // With the default length of 2, only slots 0 and 1 must be filled; slot 2 counts only
            // after SetProcessLength(3).
            for (int i = 0; i < m_iProcessLength; i++)
            {
                if (m_aryMsgPacket[i] == null)
                    return;
            }

            m_bWaitPacket = false;
            Begin();
        }

        private void Begin()
        {
            m_eProcess = EProcessType.STARS_ANIMATION;
            RunStep();
        }

        private void NextStep()
        {
            // Moves to the next EProcessType value, so the step order is the declared order of the
            // enum; any value without a case falls to Finish.
            m_eProcess++;
            RunStep();
        }

        private void RunStep()
        {
            switch (m_eProcess)
            {
                case EProcessType.STARS_ANIMATION:
                    byte[] pass = m_aryMsgPacket[0];
                    // Stars play only when requested, the pass packet exists and the current stage
                    // is not a bonus stage; byte 4 of the pass packet goes to ShowAnimation.
                    if (m_bShowStars && pass != null && !MapInfoMgr._Instance.IsBonus(MapInfoMgr._iCurrentMapStage))
                        MapInfoMgr._Instance.ShowAnimation(pass[4], EExcutedScene.LOBBYMAP, NextStep);
                    else
                        NextStep();
                    break;

                case EProcessType.REWARD_DIALOG:
                    byte[] reward = m_aryMsgPacket[1];
                    if (reward != null)
                    {
                        ByteArray bt = new ByteArray(reward);
                        // Skips command, subcommand and display position, so unPackItemData starts
                        // at the first reward.
                        bt.position = 3;        // [命令, 子命令, 顯示位置, 獎勵...]
                        List<UIRewardBox.SRewardItem> listItem = CUIRewardBox.unPackItemData(bt);
                        CUIRewardBox.showRewardBox(NextStep, UIRewardBox.ETitleType.NORMAL, listItem, null, EExcutedScene.LOBBYMAP);
                    }
                    else
                        NextStep();
                    break;

                case EProcessType.UNLOCK_ANIMATION:
                    // Needs both a length above the default and a stored new-level packet;
                    // otherwise the step moves straight on.
                    if (m_iProcessLength > DEFAULT_PROCESS_LENGTH && m_aryMsgPacket[2] != null)
                        MapMgr._Instance.UpdateLevels(CGameMgr._instacne._playerMgr._ushortGameStage, NextStep);
                    else
                        NextStep();
                    break;

                default:
                    Finish();
                    break;
            }
        }

        private void Finish()
        {
            // Clears every slot, not only the first ProcessLength ones, so packets from this run
            // cannot satisfy the next wait.
            for (int i = 0; i < m_aryMsgPacket.Length; i++)
                m_aryMsgPacket[i] = null;

            m_iProcessLength = DEFAULT_PROCESS_LENGTH;
            m_eProcess = EProcessType.NONE;

            // Unlocks only if ScreenLock was called, so the DialogMgr lock and unlock calls stay
            // paired.
            if (m_bScreenLock)
            {
                m_bScreenLock = false;
                DialogMgr.ScreenUnLock();
            }
        }
    }
}
