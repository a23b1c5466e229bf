/*
 * Runs a frame-stepped loop as a coroutine. Play stops any loop already running, calls the
 * overridable Reset, sets the active flag and starts PlayAnimation. PlayAnimation calls DoPerFrame
 * once per interval until Pause clears the flag, then calls DoOnAniPause once. Subclasses supply
 * the per-frame and pause behaviour and can call AniCallBack to notify the end callback registered
 * through SetAniEndCallBack.
 */
using System.Collections;
using UnityEngine;

namespace UIAnimate
{
    public class Animate : MonoBehaviour
    {
        protected IEnumerator m_iePlayAni;
        protected AniEndCallBack m_AniEndCallBack;
        [Range(1, 120)][SerializeField] protected int mFPS = 60;
        [SerializeField] protected float mSlowDownRate = 1;
        [SerializeField] protected bool mActive = true;
        
        public int framesPerSecond
        {
            get { return mFPS; }
            set { mFPS = value; }
        }

        public bool isPlaying
        {
            // mActive is serialized with a default of true, so this reports playing even before
            // Play has been called.
            get { return mActive; }
        }

        public void SetAniEndCallBack(EndCallBack _AniEndCallBack)
        {
            m_AniEndCallBack = new AniEndCallBack();
            m_AniEndCallBack.SetCallBack(_AniEndCallBack);
        }

        public void Play()
        {
            // Stopping the previous enumerator keeps two loops from calling DoPerFrame on the same
            // object and doubling the step rate.
            if (m_iePlayAni != null)
            {
                StopCoroutine(m_iePlayAni);
            }
            Reset();
            mActive = true;
            m_iePlayAni = PlayAnimation();
            StartCoroutine(m_iePlayAni);
        }

        public void Pause()
        {
            // Only the flag changes; the loop sees it after its current wait, so DoOnAniPause runs
            // up to one interval later.
            mActive = false;
        }

        public virtual void Reset()
        {
        }

        protected virtual IEnumerator PlayAnimation()
        {
            // The framesPerSecond setter does not clamp, so a value of zero set through it ends
            // the coroutine at once, without calling DoOnAniPause.
            if (Application.isPlaying && mFPS > 0)
            {
                while (mActive)
                {
                    DoPerFrame();
                    // With mFPS 60 and mSlowDownRate 1 the wait is 1/60, about 0.017 s; a rate of
                    // 2 doubles it to about 0.033 s.
                    yield return new WaitForSeconds(mSlowDownRate / mFPS);
                }

                DoOnAniPause();
            }
        }

        protected virtual void DoPerFrame()
        {
        }

        protected virtual void DoOnAniPause()
        {
        }
        
        protected void AniCallBack()
        {
            if (null != m_AniEndCallBack)
            {
                m_AniEndCallBack.CallBack(this);
            }
        }
    }
}
