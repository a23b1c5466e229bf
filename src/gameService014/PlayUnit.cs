/*
 * One reel cell: it shows an icon sprite, a dark overlay used for non-winning cells, and a win
 * effect. PlayMachine flags a winning cell with setUnitWin. Its ShowResult then turns flagged
 * cells' effects on, and HideEffect clears the flag and both visuals.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameService014
{
    public class PlayUnit : MonoBehaviour
    {

        Image m_img;
        Image m_imgDark;
        public Transform m_tEffect;
        Transform m_tBg;

        bool m_bPlayEffect;
        public bool bPlayEffect { get { return m_bPlayEffect; } }

        /// <summary>
        /// Requires child objects named "Dark" and "Effect" and a scene object named "Front_Bg".
        /// The cell then deactivates its own GameObject and starts undimmed.
        /// </summary>
        void Awake()
        {
            Transform tf = transform;

            if (null == m_img)
                m_img = tf.GetComponent<Image>();

            if (null == m_imgDark)
                m_imgDark = tf.Find("Dark").GetComponent<Image>();

            if (null == m_tEffect)
                m_tEffect = tf.Find("Effect").transform;

            if (null == m_tBg)
                m_tBg = GameObject.Find("Front_Bg").GetComponent<Transform>();

            gameObject.SetActive(false);
            m_imgDark.enabled = false;
        }

        /// <summary>
        /// Moves the effect under Front_Bg, copying t's scale and world position, so that it is
        /// drawn outside this cell.
        /// </summary>
        public void setEffect(Transform t)
        {
            m_tEffect.SetParent(m_tBg);
            m_tEffect.localScale = t.localScale;
            m_tEffect.position = t.position;
        }

        public void setIcon(Sprite[] m_ArySprite, int index)
        {
            m_img.sprite = m_ArySprite[index];
        }

        //播放watch出來的動畫
        public void PlayEffect()
        {
            m_tEffect.gameObject.SetActive(true);
        }

        //顯示黑
        public void ShowDark(bool b)
        {
            m_imgDark.enabled = b;
        }

        public void HideEffect()
        {
            m_tEffect.gameObject.SetActive(false);
            m_bPlayEffect = false;
            ShowDark(false);
        }
        public void setUnitWin()
        {
            m_bPlayEffect = true;
        }
    }
}
