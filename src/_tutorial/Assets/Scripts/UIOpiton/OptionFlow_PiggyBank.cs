/*
 * Handles the piggy-bank option within OptionFlowMgr's step flow, and does nothing while auto or
 * chance reading is on. It decrements OptionButtonIndex, takes the next action from the current
 * state queue and, if that emptied the queue, re-queues a button, runs and clears the completion
 * actions, queues resetOptionButtonIndex, and calls hide. The dequeued action runs last, and
 * exceptions go to HandleException.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using Utility;


public partial class OptionFlowMgr
{
    /// <summary>
    /// 說明Button此選項Option之流程
    /// </summary>
    private void doFlow_PiggyBank()
    {
        try
        {
            //Check能否快速播放或暫停
            if (m_bAutoAndChanceReading) return;

            OptionButtonIndex -= 1;

            Queue<UnityAction> obtainStateQueue = obtainCurStateQueue();

            // Dequeue throws on an empty queue; the catch below reports the exception.
            UnityAction action = obtainStateQueue.Dequeue();

            //判斷當前StateQueue執行情形
            if (obtainStateQueue.Count == 0)
            {
                //重置停留_buttonWaitQueue當前Button
                if (isCurButtonModeauto())
                    _buttonWaitQueue.Add(GameObject.Find("bottomUI/Button_Option_03").GetComponent<UIButton>());
                else
                    _buttonWaitQueue.Add(m_btnOptionPiggyBank);

                //執行當前ActionQueue Action
                for (int index = 0; index < m_AccomplishActionQueue.Count; index++)
                    m_AccomplishActionQueue[index]();
                //清空_AccomplishActionQueue
                //這裡一定要執行的ActionQueue
                m_AccomplishActionQueue.Clear();
                // resetOptionButtonIndex is queued again so the next completion restores the index
                // that was decremented above.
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
