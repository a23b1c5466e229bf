/*
 * Handles the simulation option in OptionFlowMgr's step flow. In auto or chance-reading mode it
 * starts a GameData_ChanceMode game, unless the cheat result's reel line count is nonzero.
 * Otherwise it runs the next state-queue action, and when the queue empties it first runs and
 * clears the completion actions, queues resetOptionButtonIndex and calls hide. Unlike the
 * piggy-bank flow, it neither decrements the index nor re-queues a button.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using Utility;

/// <summary>
/// Game開始轉輪，是否加速模擬選項
/// </summary>
public partial class OptionFlowMgr
{
    /// <summary>
    /// 說明Button此選項Option之流程
    /// </summary>
    private void doFlow_Simulation()
    {
        try
        {
            //Check能否快速播放或暫停
            if (m_bAutoAndChanceReading)
            {
                GameData_ChanceMode GameData_ChanceMode = SingleTon<GameData_ChanceMode>.Instance();
                if (m_ServerCheatScrollResult.MSG_RESULT_CHEAT_REEL_LINE_CNT != 0) return;
                GameData_ChanceMode.Game_Start();
                return;
            }

            Queue<UnityAction> obtainStateQueue = obtainCurStateQueue();

            UnityAction action = obtainStateQueue.Dequeue();

            //判斷當前StateQueue執行情形
            if (obtainStateQueue.Count == 0)
            {
                //執行當前ActionQueue Action
                for (int index = 0; index < m_AccomplishActionQueue.Count; index++)
                    m_AccomplishActionQueue[index]();

                m_AccomplishActionQueue.Clear();
                m_AccomplishActionQueue.Add(this.resetOptionButtonIndex);

                hide();
            }

            action();
        }
        catch (System.Exception ex)
        {
            HandleException.handleException(ex);
        }

    }
}
