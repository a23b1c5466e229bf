/*
 * Base for a single task that gathers source data, converts it and reports it once. A subclass
 * implements runAction to fetch a TSource and then calls reply. reply runs sortOutData to fill
 * m_data and passes the result to the reply callback. init marks the task as running, and either
 * stopWorking or a completed reply clears that flag, so any later reply is ignored.
 */
using System.Collections;
using UnityEngine.Events;

namespace Utility.Data
{
    /**
     * 資料轉換包裝
     * 執行工作(runAction)取得來源資料(TSource), 整理為結果(TResult)後回覆(replyResult)
     **/
    public abstract class ADataConverterPackage<TResult, TSource> : IExcutionData
    {
        //  Class: 回覆的資料
        public class Data
        {
            public TResult m_result;
            public string m_sError = string.Empty;
        }

        public delegate void replyResult(Data data);

        protected Data m_data = new Data();
        protected replyResult m_replyResult = null;
        protected UnityAction m_unityactionProgress = null;
        private bool m_bInOperation = false;

        public replyResult _replyResult
        {
            get { return m_replyResult; }
            set { m_replyResult = value; }
        }

        public bool _bInOperation
        {
            get { return m_bInOperation; }
        }

        public abstract float _fProgress { get; set; }

        public abstract IEnumerator runAction();

        //  整理來源資料為回覆的結果
        protected abstract void sortOutData(TSource result);

        public virtual void init()
        {
            m_bInOperation = true;

            // Keeps a progress action set earlier by setUnityActionProgress; otherwise it falls
            // back to the virtual setLoadingProgress, which does nothing unless overridden.
            if (null == m_unityactionProgress)
                m_unityactionProgress = setLoadingProgress;
        }

        public virtual void stopWorking()
        {
            m_bInOperation = false;
        }

        public void setUnityActionProgress(UnityAction unityactionProgress)
        {
            m_unityactionProgress = unityactionProgress;
        }

        public virtual void setLoadingProgress()
        { }

        //  工作完成: 整理資料並回覆(停止工作後不再回覆)
        public void reply(TSource result)
        {
            if (!m_bInOperation)
                return;

            sortOutData(result);
            // Cleared before the callback runs, so a second reply for the same task is dropped.
            m_bInOperation = false;

            if (null != m_replyResult)
                m_replyResult(m_data);
        }
    }
}
