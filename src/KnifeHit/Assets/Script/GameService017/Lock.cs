/*
 * Shows a lock image on a cell and can play the Lock animation. When a callback is given, Unity's
 * Invoke calls it once after the delay. CloseLock only hides the image and does not cancel a
 * pending callback.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameService017
{
    public class Lock : MonoBehaviour
    {
        public delegate void LockCallBack();

        [SerializeField]
        private Image m_imgLock = null;
        [SerializeField]
        private Animator m_Ani = null;

        private LockCallBack m_CallBack;

        /// <summary>
        /// 鎖住格子：_bAni 播放上鎖動畫，_fTime 秒後回呼(_bLoop：呼叫端皆傳 false，未使用)
        /// </summary>
        public void DoLock(float _fTime, LockCallBack _CallBack, bool _bAni, bool _bLoop)
        {
            // A second DoLock before the delay ends replaces the stored callback, so the earlier
            // pending Invoke calls the newer one.
            this.m_CallBack = _CallBack;
            this.m_imgLock.enabled = true;
            if (_bAni)
            {
                this.m_Ani.Play("Lock");
            }
            // With a null callback no timer starts, so LockOver never runs with nothing to call.
            if (this.m_CallBack != null)
            {
                Invoke("LockOver", _fTime);
            }
        }

        /// <summary>
        /// 解鎖
        /// </summary>
        public void CloseLock()
        {
            this.m_imgLock.enabled = false;
        }

        private void LockOver()
        {
            this.m_CallBack();
        }
    }
}
