/*
 * Flies a star from a given world point to its local origin, then swaps its trail for an
 * explosion, playing sounds at launch and at impact before calling back. The sequence first grows
 * the star, then moves it while it shrinks back to normal size. Pause and unpause act on that
 * sequence.
 */
using UnityEngine;
using DG.Tweening;

namespace BonusGame05
{
    /// <summary>
    /// 流星動畫
    /// </summary>
    public class CStarAni : MonoBehaviour,Public.IBonusPause
    {

        /// <summary>
        /// 星星 rect
        /// </summary>
        [SerializeField]
        private RectTransform m_rtfStar;

        /// <summary>
        /// 爆炸特效
        /// </summary>
        [SerializeField]
        private GameObject m_goExplotion;

        /// <summary>
        /// 尾巴
        /// </summary>
        [SerializeField]
        private GameObject m_goTrail;

        /// <summary>
        /// 音效
        /// </summary>
        [SerializeField]
        private BonusSoundMgr m_SoundMgr;

        /// <summary>
        /// 移動時間
        /// </summary>
        [SerializeField]
        private float m_fMoveTime = 1.0f;

        /// <summary>
        /// 放大的時間
        /// </summary>
        [SerializeField]
        private float m_fScaleTime = 0.5f;

        /// <summary>
        /// 目前的 sequence
        /// </summary>
        private Sequence m_seqStarAni;

        /// <summary>
        /// Kept until the explosion so showExplotion can call it; each showStarAni call replaces
        /// it.
        /// </summary>
        private TweenCallback m_twCallback;

        public void init()
        {
            m_rtfStar.localPosition = Vector3.zero;
            m_goTrail.SetActive(false);
        }

        /// <summary>
        /// 顯示流星
        /// </summary>
        public void showStarAni(Vector3 _v3StartWorldPoint, TweenCallback _twCallback)
        {
            m_twCallback = _twCallback;
            m_seqStarAni = DOTween.Sequence();
            m_goTrail.SetActive(false);
            
            m_rtfStar.localPosition = m_rtfStar.InverseTransformPoint(_v3StartWorldPoint);
            m_goExplotion.SetActive(false);
            m_goTrail.SetActive(true);
            m_rtfStar.localScale = Vector3.zero;

            // 播放音效
            m_SoundMgr.playSound("ngStar");

            // Phase one grows the star from zero to 1.8 over m_fScaleTime. Phase two moves X and Y
            // to zero with different eases, InQuad and OutQuad, so the path curves instead of
            // running straight, while the star scales back to 1. With the defaults the flight
            // lasts 0.5 plus 1.0, 1.5 seconds in all.
            m_seqStarAni
                .Append(m_rtfStar.DOScale(1.8f, m_fScaleTime).SetEase(Ease.OutBack))
                .Append(m_rtfStar.DOLocalMoveX(0, m_fMoveTime).SetEase(Ease.InQuad))
                .Join(m_rtfStar.DOLocalMoveY(0, m_fMoveTime).SetEase(Ease.OutQuad))
                .Join(m_rtfStar.DOScale(1f, m_fMoveTime).SetEase(Ease.InQuad))
                .OnComplete(showExplotion);
        }

        /// <summary>
        /// 星星撞到時的特效
        /// </summary>
        private void showExplotion()
        {
            // The explosion object is activated only here and stays active until the next
            // showStarAni hides it.
            m_goTrail.SetActive(false);
            m_goExplotion.SetActive(true);
            
            // 播放星星撞到的聲音
            m_SoundMgr.playSound("ngBoom");

            if (m_twCallback != null)
                m_twCallback();
        }

        private void OnDestroy()
        {
            // Kills the flight so it neither moves a destroyed star nor triggers the explosion
            // callback.
            if(m_seqStarAni != null)
                m_seqStarAni.Kill();
        }

        public void pauseAnimation()
        {
            if (m_seqStarAni != null)
                m_seqStarAni.Pause();
        }

        public void unPauseAnimation()
        {
            // pauseAnimation pauses explicitly but this toggles, so unpause only resumes a
            // sequence that pauseAnimation paused.
            if (m_seqStarAni != null)
                m_seqStarAni.TogglePause();
        }
    }

}
