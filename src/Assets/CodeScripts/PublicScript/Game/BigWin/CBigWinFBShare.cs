/*
 * Shows a share button that fades in over one second and starts a countdown tween that calls the
 * caller's time-up callback when it ends. Clicking the button pauses that countdown, hides the
 * button and hands FbFeatures a share request. The request's link is the system message chosen by
 * the win type. The share result callback resumes the countdown and, on success, sends the result
 * string as UTF-16 bytes with a fixed byte header through XMain.sendMessage. OnDestroy kills the
 * countdown so it cannot fire after the object is gone.
 */
using DG.Tweening;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Utility;

namespace Public
{
    public class CBigWinFBShare : MonoBehaviour
    {
        [SerializeField]
        private Button m_btnFBShare;
        public enum EWinType
        {
            /// <summary>
            /// These values are cast to int in onFbShareClick and used as CMessageLibrary system
            /// message ids.
            /// </summary>
            BIG = 6006, MEGA = 6007, HUGE = 6008
        }

        private EWinType m_winType = EWinType.BIG;

        /// <summary>
        /// Set while a share is in progress, so the countdown is paused only once and resumed only
        /// once.
        /// </summary>
        private bool m_bTimerPause = false;
        private Tween m_twShareTimer = null;

        void OnDestroy()
        {
            if (null != m_twShareTimer)
                m_twShareTimer.Kill(false);
        }

        public void showShareBtn(EWinType _winType, float _fWaitFOrShareTime, TweenCallback _twTimeUpCallback)
        {
            m_winType = _winType;
            this.gameObject.SetActive(true);
            m_btnFBShare.interactable = true;
            // Alpha starts at 0 so the DOFade below runs from invisible to opaque over one second.
            m_btnFBShare.image.color = new Color(1, 1, 1, 0);
            m_btnFBShare.image.DOFade(1, 1);
            m_twShareTimer = DOVirtual.DelayedCall(_fWaitFOrShareTime, _twTimeUpCallback);
        }

        public  void onFbShareClick()
        {
            if (!m_bTimerPause)
            {
                // Requires showShareBtn to have run first, because m_twShareTimer stays null until
                // then.
                m_twShareTimer.Pause();
                m_bTimerPause = true;
            }

            CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
            m_btnFBShare.interactable = false;
            this.gameObject.SetActive(false);

            FbFeatures.ShareData shareData = new FbFeatures.ShareData();

            string msg = CMessageLibrary.GetSystemMsg((int)m_winType);

            // The message text must be an absolute URI, because System.Uri throws
            // UriFormatException on a relative or malformed string.
            System.Uri uritest = new System.Uri(msg);

            shareData.link = uritest;

            shareData.callback = new FbFeatures.ShareData.Result(onFBShareBack);

            FbFeatures.getInstance().runWork(shareData);
        }

        private void onFBShareBack(bool _bSuccess, string _strShareResult)
        {
            if (m_bTimerPause)
            {
                m_twShareTimer.Play();
                m_bTimerPause = false;
            }

            if (_bSuccess)
            {
                // Encoding.Unicode is UTF-16 little-endian at two bytes per char, so "ok" becomes
                // 4 bytes.
                byte[] bytes = Encoding.Unicode.GetBytes(_strShareResult);

                bool bSend = XMain.sendMessage(A.be.sd(new byte[][] { new byte[] { 12, 14, 1 }, bytes }));
            }
        }
    }
}
