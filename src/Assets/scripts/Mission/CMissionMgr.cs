/*
 * Keeps the daily mission data and the per-page notice flags, and pushes them to whichever mission
 * views are open. Server packets arrive through setDailyMissionInit, updateDailyMissionFlag,
 * setDailyMissionGetReward and setDailyMissionChangeDay. Each one updates the cached data or
 * flags, then updates a view only when its reference is not null. loadMissionView asks for the
 * window; onEndBundleLoad then receives the loaded object, registers the close callback and seeds
 * the view with flags and the countdown. The daily page registers later through
 * onDailyMissionViewInit. Collecting a reward sends a request and remembers the item until the
 * reply marks it received.
 */
using System.Collections.Generic;
using UnityEngine;
using Lobby;
using Mission;

/// <summary>
/// 任務視窗(每日任務、成就)：各分頁與工具列按鈕的提示紅點、每日任務重置倒數、開啟任務視窗與領取每日任務獎勵
/// </summary>
public class CMissionMgr
{
    public enum EMissionPage
    {
        DAILY,
        ACHIEVEMENT,
    }

    private static CMissionMgr m_Instance = null;
    public static CMissionMgr Instance
    {
        get
        {
            if (m_Instance == null)
                m_Instance = new CMissionMgr();
            return m_Instance;
        }
    }

    /// <summary>
    /// One flag per EMissionPage value, indexed by the enum's int, so the array length must match
    /// the page count.
    /// </summary>
    private bool[] m_bAryPageNotice = new bool[2];
    private CCountdownSec m_DailyCountdown = new CCountdownSec();     // 每日任務重置倒數
    private CMissionView m_missionView = null;
    private CDailyMissionView m_dailyMissionView = null;
    private CDailyMissionData m_dailyMissionData = null;
    private CDailyMissionItemData m_collectingItem = null;                // 領取中的任務

    // 登入成功後重新開始記錄
    public void initPageFlag()
    {
        // Replaces the array so flags from a previous login are dropped.
        m_bAryPageNotice = new bool[2];
    }

    public void updateNotice(EMissionPage ePage, bool bNotice)
    {
        m_bAryPageNotice[(int)ePage] = bNotice;
        // The flag is kept even while the window is closed; onEndBundleLoad hands it to the next
        // view.
        if (m_missionView != null)
            m_missionView.setPageNotic((int)ePage, bNotice);
    }

    // 任一分頁有提示時，工具列任務按鈕顯示紅點
    public void updateToolbarNotice()
    {
        bool bNotice = false;
        // ORs all pages: with DAILY false and ACHIEVEMENT true, the toolbar still shows the dot.
        for (int i = 0; i < m_bAryPageNotice.Length; i++)
            bNotice |= m_bAryPageNotice[i];

        CLobbyToolbarPingingTipMgr.setToolBarUpTip(CLobbyToolbarPingingTipMgr.E_LOBBY_PINYING.DIALY_MISSION, bNotice);
    }

    public void loadMissionView()
    {
        // Skipped while a view is held; onMissionViewClose clears the reference so the window can
        // open again.
        if (m_missionView == null)
            DialogViewSetUp.openMission();
    }

    public void onEndBundleLoad(GameObject goMissionView)
    {
        m_missionView = goMissionView.GetComponent<CMissionView>();
        // Registering the close callback is what drops both view references when the window
        // closes.
        m_missionView.setCloseCallback(onMissionViewClose);
        m_missionView.initView(m_bAryPageNotice);
        m_missionView.initDailyTimer(m_DailyCountdown._iCountdownSec);
        m_missionView.startShowDialog();
    }

    private void onMissionViewClose()
    {
        m_missionView = null;
        m_dailyMissionView = null;
    }

    // 每日任務頁第一次開啟
    public void onDailyMissionViewInit(CDailyMissionView dailyMissionView)
    {
        m_dailyMissionView = dailyMissionView;
        m_dailyMissionView.initView(onPageLoad, onDailyMissionCollect);
        // m_dailyMissionData is still null if no init packet has arrived yet.
        m_dailyMissionView.updateDailyMissionView(m_dailyMissionData);
    }

    private void onPageLoad(EMissionPage ePage)
    {
        if (m_dailyMissionView != null)
            m_dailyMissionView.updateDailyMissionView(m_dailyMissionData);
    }

    // 領取一項每日任務的獎勵：[14, 12, 任務編號(2)]
    private void onDailyMissionCollect(int iIndex, Transform tfCoinPoint)
    {
        // iIndex indexes the cached list, so the daily data must be loaded before any collect.
        m_collectingItem = m_dailyMissionData.listDailyItemData[iIndex];
        CUIRewardBox.setClickBtnTransform(tfCoinPoint);
        UILoading.ShowSimple(0f);
        // The mission number is sent as two bytes, high byte first: 300 becomes 1 and 44.
        XMain.sendMessage(new byte[] { 14, 12, (byte)(m_collectingItem.iMissionNum >> 8), (byte)m_collectingItem.iMissionNum });
    }

    // 每日任務資料：[命令, 子命令, 重置倒數秒數(3), 是否有可領取的任務(1), 任務頁鎖住(1), 任務數(1),
    //   每項: 任務編號(2), 目前進度(4), 狀態(1: 0 未達成, 1 可領取, 2 已領取)]；說明、目標與獎勵查每日任務表
    public void setDailyMissionInit(ByteArray bt)
    {
        // Each read advances the position, so the reads must stay in packet order; the countdown
        // is a 3-byte value.
        m_DailyCountdown._iCountdownSec = bt.readUInt(3);
        updateNotice(EMissionPage.DAILY, bt.readUnsignedByte() == 1);
        updateToolbarNotice();

        CDailyMissionData dailyMissionData = new CDailyMissionData();
        dailyMissionData.bMissionLock = bt.readUnsignedByte() == 1;
        int iCount = bt.readUnsignedByte();
        for (int i = 0; i < iCount; i++)
        {
            CDailyMissionItemData itemData = new CDailyMissionItemData();
            itemData.iMissionNum = (int)bt.readUInt(2);
            itemData.iNowProgress = bt.readUInt(4);
            itemData.eMissionStatus = (EMissionStatus)bt.readUnsignedByte();

            // With no table entry, the type, summary and target keep their defaults and the
            // rewards stay null, but the item is still added to the list.
            ReadFile.CDailyChallengeRead.CDailyChallengeData challengeData = CGameDataMgr.getDailyChallenge(itemData.iMissionNum);
            if (challengeData != null)
            {
                itemData.iMissionTypeNum = challengeData._iMissionType;
                itemData.sMissionSummary = challengeData._sMsg;
                itemData.iTargetProgress = (uint)challengeData._iMissionValue;
                itemData.aryRewardItem = new CRewardItem[] {
                    new CRewardItem(EItemType.COIN, (uint)challengeData._iCompleteMoney),
                    new CRewardItem(EItemType.DIAMOND, (uint)challengeData._iCompleteDiamond),
                };
            }
            dailyMissionData.listDailyItemData.Add(itemData);
        }
        // Swapped in only after the whole list is built, so views never see a partly filled list.
        m_dailyMissionData = dailyMissionData;

        if (m_dailyMissionView != null)
            m_dailyMissionView.updateDailyMissionView(m_dailyMissionData);
    }

    // 每日任務達成與否：[命令, 子命令, 是否有可領取的任務(1)]
    public void updateDailyMissionFlag(ByteArray bt)
    {
        updateNotice(EMissionPage.DAILY, bt.readUnsignedByte() == 1);
        updateToolbarNotice();
    }

    // 領取每日任務獎勵成功：[命令, 子命令, 1, 獎勵...]
    public void setDailyMissionGetReward(ByteArray bt)
    {
        // Null when no collect request is pending; the reward box below is shown either way.
        if (m_collectingItem != null)
        {
            m_collectingItem.eMissionStatus = EMissionStatus.RECEIVED;
            m_collectingItem = null;
            if (m_dailyMissionView != null)
                m_dailyMissionView.updateDailyMissionView(m_dailyMissionData);
        }

        // Position 3 skips command, subcommand and the success byte before the reward list.
        bt.position = 3;
        List<UIRewardBox.SRewardItem> listItem = CUIRewardBox.unPackItemData(bt);
        CUIRewardBox.showRewardBox(null, UIRewardBox.ETitleType.NORMAL, listItem, null, EExcutedScene.All);
    }

    // 換日：每日任務重新開始
    public void setDailyMissionChangeDay()
    {
        // Only clears the daily notice; the mission data stays until the next init packet replaces
        // it.
        updateNotice(EMissionPage.DAILY, false);
        updateToolbarNotice();
    }
}
