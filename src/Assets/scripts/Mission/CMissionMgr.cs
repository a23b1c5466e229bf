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

    private bool[] m_bAryPageNotice = new bool[2];
    private CCountdownSec m_DailyCountdown = new CCountdownSec();     // 每日任務重置倒數
    private CMissionView m_missionView = null;

    // 登入成功後重新開始記錄
    public void initPageFlag()
    {
        m_bAryPageNotice = new bool[2];
    }

    public void updateNotice(EMissionPage ePage, bool bNotice)
    {
        m_bAryPageNotice[(int)ePage] = bNotice;
        if (m_missionView != null)
            m_missionView.setPageNotic((int)ePage, bNotice);
    }

    // 任一分頁有提示時，工具列任務按鈕顯示紅點
    public void updateToolbarNotice()
    {
        bool bNotice = false;
        for (int i = 0; i < m_bAryPageNotice.Length; i++)
            bNotice |= m_bAryPageNotice[i];

        CLobbyToolbarPingingTipMgr.setToolBarUpTip(CLobbyToolbarPingingTipMgr.E_LOBBY_PINYING.DIALY_MISSION, bNotice);
    }

    public void loadMissionView()
    {
        if (m_missionView == null)
            DialogViewSetUp.openMission();
    }

    public void onEndBundleLoad(GameObject goMissionView)
    {
        m_missionView = goMissionView.GetComponent<CMissionView>();
        m_missionView.setCloseCallback(onMissionViewClose);
        m_missionView.initView(m_bAryPageNotice);
        m_missionView.initDailyTimer(m_DailyCountdown._iCountdownSec);
    }

    private void onMissionViewClose()
    {
        m_missionView = null;
    }

    // 每日任務資料：[命令, 子命令, 重置倒數秒數(3), 是否有可領取的任務(1)]
    public void setDailyMissionInit(ByteArray bt)
    {
        m_DailyCountdown._iCountdownSec = bt.readUInt(3);
        updateNotice(EMissionPage.DAILY, bt.readUnsignedByte() == 1);
        updateToolbarNotice();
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
        bt.position = 3;
        List<UIRewardBox.SRewardItem> listItem = CUIRewardBox.unPackItemData(bt);
        CUIRewardBox.showRewardBox(null, UIRewardBox.ETitleType.NORMAL, listItem, null, EExcutedScene.All);
    }

    // 換日：每日任務重新開始
    public void setDailyMissionChangeDay()
    {
        updateNotice(EMissionPage.DAILY, false);
        updateToolbarNotice();
    }
}
