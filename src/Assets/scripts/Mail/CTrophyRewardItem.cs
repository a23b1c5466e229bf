/*
 * Shows one reward as an icon and a count, and makes the item visible once it is filled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Mail
{
    /// <summary>
    /// 一項獎勵的顯示: 獎勵圖示與數量
    /// </summary>
    public class CTrophyRewardItem : MonoBehaviour
    {
        [SerializeField]
        private Image m_imgReward;
        [SerializeField]
        private Text m_textValue;

        public void setReward(Sprite spriteReward, int iValue)
        {
            m_imgReward.sprite = spriteReward;
            // The "n0" format adds group separators with no decimals, so 12500 shows as 12,500 in
            // cultures that use commas.
            m_textValue.text = iValue.ToString("n0");
            gameObject.SetActive(true);
        }
    }
}
