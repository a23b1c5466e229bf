using System.Collections.Generic;

namespace Public.RecordStatus
{
    /// <summary>
    /// 黑板模式: 記錄各物件的狀態, 狀態改變時通知所有登記的委派
    /// </summary>
    public static class CBlackBoardMode
    {
        public delegate void DelegateStatusUpdate(object _obj);

        private static Dictionary<object, ERecordStatus> m_dictionaryStatus = new Dictionary<object, ERecordStatus>();
        private static DelegateStatusUpdate m_delegateStatusUpdate = null;

        /// <summary>物件狀態, 沒有記錄時為 NONE</summary>
        public static ERecordStatus getObjectStatus(object _obj)
        {
            ERecordStatus eStatus;
            if (m_dictionaryStatus.TryGetValue(_obj, out eStatus))
                return eStatus;
            return ERecordStatus.NONE;
        }

        /// <summary>所有物件都已完成</summary>
        public static bool getObjectStatusCOMPLETED(object[] _aryObj)
        {
            for (int i = 0; i < _aryObj.Length; i++)
            {
                if (getObjectStatus(_aryObj[i]) != ERecordStatus.COMPLETED)
                    return false;
            }
            return true;
        }

        /// <summary>設定物件狀態並通知</summary>
        public static void setObjectStatus(object _obj, ERecordStatus _eStatus)
        {
            m_dictionaryStatus[_obj] = _eStatus;

            if (null != m_delegateStatusUpdate)
                m_delegateStatusUpdate(_obj);
        }

        /// <summary>清除所有狀態與委派</summary>
        public static void doDestroy()
        {
            m_dictionaryStatus.Clear();
            m_delegateStatusUpdate = null;
        }

        public static void addDelegate(DelegateStatusUpdate _delegate)
        {
            m_delegateStatusUpdate -= _delegate;
            m_delegateStatusUpdate += _delegate;
        }

        public static void removeDelegate(DelegateStatusUpdate _delegate)
        {
            m_delegateStatusUpdate -= _delegate;
        }
    }
}
