/*
 * Lazily created singleton that runs the piggy bank flow. Initial creates fresh PiggyBankData and
 * sends a request. ReceiveData parses the reply and, on success, opens the dialog through
 * DialogViewSetUp. InitBundle then binds the PiggyBankView and hands it the parsed data. Initial
 * must run before ReceiveData or InitBundle, since m_PigBoxData is null until then, and
 * OnBuySuccess needs InitBundle first.
 */
using UnityEngine;

namespace PiggyBank
{
    public class PiggyBankMgr
    {
        #region Variable
        private PiggyBankView m_PigBoxView = null;
        private PiggyBankData m_PigBoxData = null;
        private static PiggyBankMgr m_PiggyBank = null;
        #endregion

        #region Property
        /// <summary>
        /// Created on first access, and again after doDestroy clears it.
        /// </summary>
        public static PiggyBankMgr _instance { get { if (m_PiggyBank == null) { m_PiggyBank = new PiggyBankMgr(); } return m_PiggyBank; } }
        #endregion

        #region Constructor
        private PiggyBankMgr()
        {
        }

        #endregion

        #region MonoBehaviour function
        /// <summary>
        /// 由GameVarMgr呼叫的destroy函式。
        /// </summary>
        public static void doDestroy()
        {
            if (m_PiggyBank == null) { return; }
            // The next _instance access builds a new manager with no data or view.
            m_PiggyBank = null;
        }

        #endregion

        public void OnBuySuccess()
        {
            m_PigBoxView.OnBuySuccess();
        }

        public void InitBundle(GameObject _gameObject)
        {
            // If the object has no PiggyBankView, this is null and the next line throws.
            m_PigBoxView = _gameObject.GetComponent(typeof(PiggyBankView)) as PiggyBankView;
            m_PigBoxView.Initial(m_PigBoxData.m_PigData);
        }

        public void Initial()
        {
            m_PiggyBank = this;
            m_PigBoxData = new PiggyBankData();
            Inquiry();
        }

        public void Inquiry()
        {
            byte[] byData = null;
            // The two-byte request is sent as is, and the returned flag is not checked.
            byData = new byte[] { 2, 17 };
            bool send = CClientToServer.sendMainServiceOrGameService(byData);
        }

        public void ReceiveData(byte[] _btData)
        {
            if (m_PigBoxData.ReceiveData(_btData))
            {
                GetDataOver();
            }
            else
            {
                // GetDataError is empty, so a failed reply opens nothing.
                GetDataError();
            }
        }

        private void GetDataOver()
        {
            CreatePigMoneyBox();
        }

        private void GetDataError()
        {

        }

        private void CreatePigMoneyBox()
        {
            DialogViewSetUp.openPiggyBank();
        }
    }
}
