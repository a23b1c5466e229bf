/*
 * Runs a list of tasks one after another as a coroutine, shows a loading screen while they run and
 * calls a single reply when all have finished. The chain is itself an IExcutionData, so one chain
 * can be added to another. stopWorking stops the chain and every task it holds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

namespace Utility.Data
{
    /**
     * 資料處理鏈: 依序執行加入的工作, 期間顯示指定的 Loading, 全部完成後回覆
     **/
    public class CDataProcessingChain : IExcutionData
    {
        private List<IExcutionData> m_listData = new List<IExcutionData>();
        private UILoading.ELoadType m_eLoadType;
        private bool m_bCancelLoading = true;
        private bool m_bInOperation = false;
        private float m_fProgress = 0f;
        private UnityAction m_unityactionProgress = null;
        private UnityAction m_replyResult = null;

        /// <param name="eLoadType">執行期間顯示的 Loading</param>
        /// <param name="bCancelLoading">完成後是否關閉 Loading</param>
        public CDataProcessingChain(UILoading.ELoadType eLoadType, bool bCancelLoading = true)
        {
            m_eLoadType = eLoadType;
            m_bCancelLoading = bCancelLoading;
            init();
        }

        //  全部工作完成時呼叫
        public UnityAction _replyResult
        {
            get { return m_replyResult; }
            set { m_replyResult = value; }
        }

        public bool _bInOperation
        {
            get { return m_bInOperation; }
        }

        public float _fProgress
        {
            get { return m_fProgress; }
            set { m_fProgress = value; }
        }

        public void addData(IExcutionData data)
        {
            m_listData.Add(data);
        }

        public IEnumerator runAction()
        {
            if (!m_bInOperation)
                yield break;

            UILoading.ShowLoad(m_eLoadType);

            // Each task is yielded as a nested coroutine, so the next one starts only after it
            // ends. Tasks that are already stopped are skipped but still count toward progress.
            for (int i = 0; i < m_listData.Count; i++)
            {
                // Stopping mid-run exits here without cancelling the loading screen or calling the
                // reply.
                if (!m_bInOperation)
                    yield break;

                if (m_listData[i]._bInOperation)
                    yield return m_listData[i].runAction();

                // Example: with 4 tasks, progress is 0.25 after the first and 1 after the last. An
                // empty list skips the loop and replies with progress still at 0.
                m_fProgress = (float)(i + 1) / m_listData.Count;
                // No progress action is set by default; pass setLoadingProgress to forward
                // progress to the loading screen.
                if (null != m_unityactionProgress)
                    m_unityactionProgress();
            }

            m_bInOperation = false;

            if (m_bCancelLoading && m_eLoadType != UILoading.ELoadType.NONE)
                UILoading.Cancel();

            if (null != m_replyResult)
                m_replyResult();
        }

        public void stopWorking()
        {
            m_bInOperation = false;
            for (int i = 0; i < m_listData.Count; i++)
                m_listData[i].stopWorking();
        }

        public void init()
        {
            m_bInOperation = true;
        }

        public void setUnityActionProgress(UnityAction unityactionProgress)
        {
            m_unityactionProgress = unityactionProgress;
        }

        public void setLoadingProgress()
        {
            UILoading._fDownloadProgress = m_fProgress;
        }
    }
}
