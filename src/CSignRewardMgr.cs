/*
 * Parses the sign-in reward response and opens the reward dialog through a lazily created
 * singleton. checkSignLoginAndRevRewardData queues the request at most once per set login flag.
 * The queue is given onSendMsgQueueMgrRun, which locks the screen and dialog processing.
 * revSignReward reads the login day and reward lists, then either opens the dialog or, on day 0,
 * calls refreshNextQuene at once. That method unlocks both and refreshes the queue, and it is also
 * handed to the dialog.
 */
using System.Collections.Generic;
using OnlineSystem.SharedFramework;
using OnlineSystem.Shell;
using UnityEngine;
using UnityEngine.Events;
using Utility;

public class CSignRewardMgr
{
  private byte m_byteLoginDays;
  /// <summary>
  /// One list per prize kind, in response order; getSignRewardItem reads entry login day minus one.
  /// </summary>
  public List< List<UIRewardBox.SRewardItem>> m_listRewrdListItem = new List< List<UIRewardBox.SRewardItem>>();
  
  private static CSignRewardMgr m_signRewardMgr = null;
  /*Define:簽到獎勵管理不只收簽到還加入了彩金跑金流程.*/
  public static CSignRewardMgr _instance
  {
    get 
    {
      // After doDestroy, the next access builds a fresh manager with an empty list and day 0.
      if (m_signRewardMgr == null)
        m_signRewardMgr = new CSignRewardMgr();
      return m_signRewardMgr; 
    }
  }

  public void revSignReward(ByteArray bt)
  {
    bt.position = /*Define:收到簽到時的Response[0]式command 0[1]是subcommand 2(*)是login day,(*)是結合result,System Message.*/
      2;
    m_byteLoginDays = bt.readUnsignedByte();

    if (m_byteLoginDays == /*Define:不能簽到的邏輯判斷.*/ 0x0000)
    {
      // No lists are read on day 0, so this undoes the lock from onSendMsgQueueMgrRun right away.
      refreshNextQuene();
      return;
    }

    // Cleared so lists from an earlier response do not remain.
    m_listRewrdListItem.Clear();
    /*Define: ServerPrizeTpye分別通用幣、電存獎金、廣告大獎、摸彩券.*/
    for (int i = 0; i < /*Define:有四種獎項.*/ 0x0004; ++i)
    {
      List<UIRewardBox.SRewardItem> tSrewardItem = CUIRewardBox.unPackItemData(bt);
     
      m_listRewrdListItem.Add(tSrewardItem);
    }

    // On day 5 a fifth list is added, so Count becomes 5 and index 4 (day minus one) exists for
    // getSignRewardItem.
    if (m_byteLoginDays == /*Define:剛好退出點的為是否信到第五天.*/ /*(當天簽到記錄)*/ 0x0005)
    {
      List<UIRewardBox.SRewardItem> tSrewardItem = CUIRewardBox.unPackItemData(bt);
      m_listRewrdListItem.Add(tSrewardItem); //把第五天的獎品加進去處理不要用19為第五天磚入的獎品應為天數-1.
    }
    
    if (m_listRewrdListItem.Count >= /*Define:可領取獎品修正數量.*/ 0x0004)
      openSignRewardBundle(); /*只有這邊會打開簽到獎勵的Bundle.*/
    else
    {
      // The whole raw response is put in the report so the bad data can be inspected.
      string strError = "revSignReward error:" + CArrays.ToString(bt.ToArray());
      MainService.sendScoreErrorToGoogle(strError, "");
    }
  }

  public byte _byteLoginDays { get { return m_byteLoginDays; } }
 
  public static void doDestroy()
  { /*After Clean this is a new cSignRewardMgr. 因為希望用到這個專責Mgr只要記住new gameObject和Destroy這兩個就可以,後面都交給他管理,而且在lobby new在DestroyLobby.*/
    m_signRewardMgr = null;
  }

  public UIRewardBox.SRewardItem getSignRewardItem()
  { 
    // Example: on day 3 this reads list 2, item 0; on day 5 it reads list 4, the extra list added
    // on day 5.
    return m_listRewrdListItem[m_byteLoginDays - 1][0]; /*day5的index還是等於day4.*/
  }

  public void checkSignLoginAndRevRewardData() //lobby to enter game
  {
    if (DialogMgr.DoesFinishCourse() == false)
      return;
    if (CGameMgr._instacne._playerMgr._bLoginSigin == false)
      return;
    // The flag is cleared before sending, so later calls send nothing until it is set again.
    CGameMgr._instacne._playerMgr._bLoginSigin = false;
    /*Sent簽到資料請求.*/
    byte[] bSignRewardRequest = new byte[] { 251, 15 };
    MsgQueueMgr.SendMessage(bSignRewardRequest, onSendMsgQueueMgrRun, null, EExcutedScene.LOBBYMAP);
  }

  public void openSignRewardBundle()
  {
    DlgInfo dlg = DialogViewSetUp.openSignReward(refreshNextQuene);
  }

  private void onSendMsgQueueMgrRun()
  {
    DialogMgr.ScreenLock();
    DialogMgr.LockProcess(true);
  }

  private void refreshNextQuene()
  {
    // The queue is refreshed before the unlock, so it moves on in the same step that the lock is
    // released.
    MsgQueueMgr.Refresh();
    DialogMgr.ScreenUnLock();
    DialogMgr.LockProcess(false);
  }
}
