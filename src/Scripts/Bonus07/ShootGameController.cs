/*
 * Connects the stage's data parser to its view. Init must run before SendData, because it creates
 * the ShootGameData that SendData uses and registers OnComplete with the view. SendData parses the
 * bytes, and the parser calls ParseDataOver synchronously, which hands the round result to the
 * view. When the view reports completion with a course string, the outer callback receives that
 * string together with the server's final score.
 */
using UnityEngine;

namespace Bonus07
{
    /// <summary>
    /// 第7關數值控制腳本
    /// </summary>
    public class ShootGameController : MonoBehaviour
    {
        public delegate void OnCompleteEvent(int _iFinalMoney, string _sCourse);

        /// <summary>
        /// 第7關運算用腳本
        /// </summary>
        private ShootGameData m_ShootGameData;

        /// <summary>
        /// 第7關顯示用腳本
        /// </summary>
        [SerializeField]
        private ShootGameView m_ShootGameView;
        /// <summary>
        /// 遊戲結束時callBack
        /// </summary>
		private OnCompleteEvent m_Complete;
        /// <summary>
        /// 初始化第7關
        /// </summary>
        /// <param name="_Complete"></param>
        public void Init(OnCompleteEvent _Complete)
        {
            m_Complete = _Complete;

            m_ShootGameData = new ShootGameData();
            // The view reports completion to OnComplete, which adds the final score before passing
            // it on.
            m_ShootGameView.Init(OnComplete);
        }

        /// <summary>
        /// 初始化資料
        /// </summary>
        /// <param name="_btData"></param>
        public void SendData(byte[] _btData)
        {
            m_ShootGameData.ParseData(_btData, ParseDataOver);
        }

        /// <summary>
        /// 設定此輪結果
        /// </summary>
        /// <param name="_ResultData"></param>
        public void SetResultt(ShootGameData.ResultData _ResultData)
        {
            m_ShootGameView.SetRoundResult(_ResultData);
        }



        private void ParseDataOver()
        {
            SetResultt(m_ShootGameData.m_ResultData);
        }

        private void OnComplete(string _strCourse)
        {
            // The score here is the value read from the payload header, not the one ResultData
            // computes from the boards.
            m_Complete(m_ShootGameData.iFinalScore, _strCourse);
        }
    }
}
