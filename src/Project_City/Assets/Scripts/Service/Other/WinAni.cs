/*
 * Shows a win animation over a black backdrop. initAni hides everything. playWinAni resets the win
 * image size to zero, shows the backdrop and restarts the WinAni state. onWinAniEnd, reached as an
 * animation event, hides it all again and then calls the stored callback.
 */
using UnityEngine;
using DG.Tweening;

namespace Bonus02
{
    public class WinAni : MonoBehaviour
    {
        [SerializeField]
        private Animator m_aniWin;
        [SerializeField]
        private GameObject m_goBlackBG;
        [SerializeField]
        private RectTransform m_rtfWinImg;

        WinAniEndCallBack m_CallBack;

        public void initAni()
        {
            m_aniWin.enabled=false;
            m_goBlackBG.SetActive(false);
            gameObject.SetActive(false);
        }

        public void playWinAni(WinAniEndCallBack _CallBack)
        {
            m_CallBack = _CallBack;
            m_goBlackBG.SetActive(true);
            m_rtfWinImg.sizeDelta = new Vector2(0, 0);
            m_aniWin.enabled = true;
            m_aniWin.Play("WinAni", 0, 0);
            gameObject.SetActive(true);
        }

        //播放動畫END事件
        private void onWinAniEnd()
        {
            m_aniWin.enabled = false;
            gameObject.SetActive(false);
            m_goBlackBG.SetActive(false);
            if (m_CallBack != null)
            {
                m_CallBack();
            }
        }
        public delegate void WinAniEndCallBack();
    }
}
