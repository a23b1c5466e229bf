/*
 * Runs one bonus round. Initial shows the object, gives the view its finish callback and passes
 * the raw bytes and bet to the shared BonusData instance. When parsing completes, OnParseOver
 * starts the view with the parsed results. When the view finishes, GameOver hands BonusData's win
 * amount to the caller's callback.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GameService023
{
    public class BonusController : MonoBehaviour
    {
        public delegate void BonusGameOver(int _iBonusWinMoney);

        private BonusData m_BonusData;

        [SerializeField]
        private BonusView_66 m_BonusView;
        
        [SerializeField]
        private Canvas m_Canvas;

        BonusGameOver m_BonusGameOver;

        [SerializeField]
        bool m_bTest;
        
        void Awake()
        {
            // With the test flag set, the round starts itself from fixed bytes, a bet of 1000 and
            // no callback; otherwise the object stays hidden until Initial is called.
            if (m_bTest)
            {
                byte[] byteData = new byte[] { 34, 11, 21, 100 };
                Initial(byteData, 1000, null);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        public void SetCanvasCamera(Camera _Camera)
        {
            m_Canvas.worldCamera = _Camera;
        }

        public void Initial(byte[] _Data, int _iBetMoney, BonusGameOver _BonusGameOver)
        {
            gameObject.SetActive(true);
            // The view's end callback is wired before parsing starts, so the view can report the
            // end back to GameOver.
            m_BonusView.Initial(() => GameOver());
            m_BonusData = BonusData.Instance;
            m_BonusData.ParseData(_Data, _iBetMoney, OnParseOver);
            m_BonusGameOver = _BonusGameOver;
        }

        private void OnParseOver()
        {
            m_BonusView.StartBonus(m_BonusData.m_listResultData);
        }

        private void GameOver()
        {
            // In test mode the object stays visible after the round ends.
            if (!m_bTest)
            {
                this.gameObject.SetActive(false);
            }
            // The callback is null when the round was started by Awake in test mode.
            if (m_BonusGameOver != null)
            {
                m_BonusGameOver(m_BonusData.iWinMoney);
            }
            
        }
    }
}
