/*
 * Shows the life count by picking the sprite whose array index equals the count.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BonusGame04
{
	/// <summary>
	/// クラス名：残機表示UI
	/// クラス説明・引数：残機表示UI
	/// </summary>
    public class CLifeUI : MonoBehaviour
    {
        /// <summary>Image：残機の数を表示の画像/sprite型</summary>
        [SerializeField]
        private Sprite[] m_sprLifeNum = null;
        /// <summary>UI：残機表示の画像</summary>
        [SerializeField]
        private Image m_imgLifeNum = null;

        /// <summary>
		/// 処理名：残機の数を表示画像設定
		/// 処理説明・引数：残機の数を表示画像設定
		/// </summary>
		/// <param name="_iLife">ペンギン残機</param>
        public void setLifeUINum(int _iLife)
		{
            // Negative counts, and counts at or past the sprite array's length, leave the current
            // sprite unchanged; for example, with four sprites a count of 4 is ignored.
            if(0 <= _iLife)
            {
                if(this.m_sprLifeNum.Length > _iLife)
                {
                    this.m_imgLifeNum.sprite = this.m_sprLifeNum[_iLife];
                }
            }
		}
    }
}
