/*
 * Shows bonus results one by one with a running total, then calls the game-over action given to
 * Initial. Initial must therefore be called before StartBonus.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GameService023
{
    public class BonusView_66 : MonoBehaviour
    {
        [SerializeField]
        private Text m_textResult;
        [SerializeField]
        private Text m_textWin;
        [SerializeField]
        private float m_fShowTime = 1f;

        private UnityAction m_GameOver;

        public void Initial(UnityAction _GameOver)
        {
            m_GameOver = _GameOver;
            m_textResult.text = string.Empty;
            m_textWin.text = "0";
        }

        public void StartBonus(List<int> _listResultData)
        {
            StartCoroutine(ShowResult(_listResultData));
        }

        /// <summary>
        /// 一個一個顯示結果與累計分數, 最後結束bonus
        /// </summary>
        private IEnumerator ShowResult(List<int> _listResultData)
        {
            int iWinMoney = 0;
            for (int i = 0; i < _listResultData.Count; i++)
            {
                // Each result appears after a wait, and one more wait follows the last: 3 results
                // at 1 second take 4 seconds, and an empty list waits once and then ends.
                yield return new WaitForSeconds(m_fShowTime);
                iWinMoney += _listResultData[i];
                // N0 adds group separators according to the current culture.
                m_textResult.text = _listResultData[i].ToString("N0");
                m_textWin.text = iWinMoney.ToString("N0");
            }
            yield return new WaitForSeconds(m_fShowTime);
            m_GameOver();
        }
    }
}
