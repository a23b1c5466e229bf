/*
 * Shared static store of ERecordStatus values per object, with two kinds of listeners. Global
 * delegates hear about every change, and per-object delegates hear only about their own object.
 * setObjectStatus writes the status, then calls the global listeners, then that object's
 * listeners. doDestroy clears both the statuses and all listeners.
 */
using System.Collections.Generic;

namespace Public.RecordStatus
{
    /// <summary>
    /// 黑板模式: 記錄各物件的狀態, 狀態改變時通知所有登記的委派
    /// </summary>
    public static class CBlackBoardMode
    {
        public delegate void DelegateStatusUpdate(object _obj);

        /// <summary>
        /// Entries are added by setObjectStatus and are cleared only by doDestroy.
        /// </summary>
        private static Dictionary<object, ERecordStatus> m_dictionaryStatus = new Dictionary<object, ERecordStatus>();
        private static DelegateStatusUpdate m_delegateStatusUpdate = null;
        private static Dictionary<object, DelegateStatusUpdate> m_dictionaryDelegate = new Dictionary<object, DelegateStatusUpdate>();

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
            // An empty array returns true, because no entry fails the check.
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
            // The indexer adds or overwrites, and the listeners fire even when the status has not
            // changed.
            m_dictionaryStatus[_obj] = _eStatus;

            if (null != m_delegateStatusUpdate)
                m_delegateStatusUpdate(_obj);

            DelegateStatusUpdate objDelegate;
            if (m_dictionaryDelegate.TryGetValue(_obj, out objDelegate) && null != objDelegate)
                objDelegate(_obj);
        }

        /// <summary>清除所有狀態與委派</summary>
        public static void doDestroy()
        {
            m_dictionaryStatus.Clear();
            m_delegateStatusUpdate = null;
            m_dictionaryDelegate.Clear();
        }

        public static void addDelegate(DelegateStatusUpdate _delegate)
        {
            // Removing before adding keeps the same delegate from being registered twice.
            m_delegateStatusUpdate -= _delegate;
            m_delegateStatusUpdate += _delegate;
        }

        /// <summary>登記者(_owner)登記只在某物件(_obj)狀態改變時通知的委派</summary>
        public static void Register(object _owner, object _obj, DelegateStatusUpdate _delegate)
        {
            DelegateStatusUpdate objDelegate;
            // objDelegate stays null when the object has no entry. Removing from null and then
            // adding still leaves exactly one copy of _delegate.
            m_dictionaryDelegate.TryGetValue(_obj, out objDelegate);
            m_dictionaryDelegate[_obj] = objDelegate - _delegate + _delegate;
        }

        public static void removeDelegate(DelegateStatusUpdate _delegate)
        {
            // Affects only the global listeners; per-object delegates stay until doDestroy.
            m_delegateStatusUpdate -= _delegate;
        }
    }
}
