/*
 * Runs the scrolling odds display. init stores the odds rule, lays out the view slots and draws
 * every COdds for level 0. playOddsAni tweens a run distance of whole turns; on each update
 * COddsViewInfo turns that distance into slot positions and every COdds is redrawn. When the tween
 * ends, the distance returns to 0, the round count rises and the caller's callback fires.
 * setOddsLevel followed by setOddsRule switches to a new level's rule with a staggered redraw, a
 * light sweep and a background change. m_AniTweener holds whichever tween was started last, and
 * pause, resume and OnDestroy act on it.
 */
using UnityEngine;
using SlotMachineLib;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace BonusGame04
{
    public class CInfoRunAni : MonoBehaviour, Public.IBonusPause
    {

        public delegate void OddsInfoEndCallBack();
        #region SerializeField
        private static float FIXED_BG_SPEED;
        private static float UPDATE_LINE_END;


        [SerializeField]
        private COdds[] m_aryOdds;
        [SerializeField]
        private COddsInfo m_OddsInfo;
        [SerializeField]
        private int m_iResultTargetOdds = 3;
        [SerializeField]
        private float m_fRunTime = 5.0f;
        [SerializeField]
        private float m_fLevelUpdeteTime = 1.0f;
        [SerializeField]
        private COddsViewInfo m_OddsViewInfo;
        [SerializeField]
        private CBackGroundAni m_InfoBGAni;
        [SerializeField]
        private RectTransform m_rtfUpdateLight;
        [SerializeField]
        private Sprite[] m_sprAryOddsLine;
        [SerializeField]
        private CBG m_BGSky;
        #endregion

        private float m_fRunDistance = 0.0f;
        private float m_fNowDistance = 0.0f;
        private int[] m_iAryOddsRule;
        private int m_iLevel = 0;
        private int m_iRound = 0;

        Tweener m_AniTweener;
        OddsInfoEndCallBack m_CallBack;

        private void OnDestroy() {
            if (m_AniTweener != null) {
                m_AniTweener.Kill();
            }
        }

        public void init(int[] _iAryOddsRule) {
            m_iAryOddsRule = _iAryOddsRule;
            m_OddsInfo.initOddsInfo();
            m_InfoBGAni.initBGAni();
            // Creates one view slot per COdds object and one entry per rule value; updateAllOdds
            // indexes the rule with each slot's iViewInfoIndex.
            m_OddsViewInfo.createOddsViewInfo(m_aryOdds.Length, m_iAryOddsRule.Length);
            initAllOdds();
            m_iLevel = 0;
            // 第0關是照新的倍率天喔
            updateAllOdds();
            m_iRound = 0;
        }

        void initAllOdds() {
            for (int i = 0; i < m_aryOdds.Length; ++i) {
                m_aryOdds[i].initOdds();
            }
        }

        /// <summary>
        /// Set the level before calling setOddsRule, which reads m_iLevel for the sprites and the
        /// background.
        /// </summary>
        public void setOddsLevel(int _iLevel) {
            m_iLevel = _iLevel;
        }

        public void setOddsRule(int[] _iAryOddsRule) {
            m_iAryOddsRule = _iAryOddsRule;
            updateAllOdds(m_fLevelUpdeteTime);
            m_rtfUpdateLight.localPosition = Vector3.zero;
            // The light starts at the centre and climbs 1000 units after a 0.067 s delay, taking
            // the same time as the staggered redraw.
            m_AniTweener = m_rtfUpdateLight.DOLocalMoveY(1000.0f, m_fLevelUpdeteTime).SetDelay(0.067f);
            m_BGSky.showBGLevel(m_iLevel, m_fLevelUpdeteTime);
        }

        public void playOddsAni(int _iResultOdds, int _iRunTurn, OddsInfoEndCallBack _CallBack) {
            m_CallBack = _CallBack;
            // For example, 3 turns gives three times getOneTurnDistance(). The distance tween
            // always starts from 0 because onOddsAniStop resets it.
            m_fRunDistance = _iRunTurn * m_OddsViewInfo.getOneTurnDistance();

            m_OddsViewInfo.setRound(m_iRound);
            m_OddsViewInfo.setLevel(m_iLevel);
            m_OddsViewInfo.setResultInfo(getOddsIndex(_iResultOdds));
            m_OddsViewInfo.setResultTargetOdds(m_iResultTargetOdds);
            m_OddsViewInfo.setStopDistance(m_fRunDistance);
            m_OddsViewInfo.resetViewInfoCount();

            // The background scrolls 1.8 UV units per turn with the same duration and ease, so it
            // moves in step with the odds.
            m_InfoBGAni.playBGRunningAni(_iRunTurn * 1.8f, m_fRunTime);
            m_AniTweener = DOTween.To(() => m_fNowDistance, (x) => m_fNowDistance = x, m_fRunDistance, m_fRunTime)
                .SetEase(Ease.InOutCubic).OnUpdate(updateOddsViewInfoAndOddsView).OnComplete(onOddsAniStop);
        }

        void updateOddsViewInfoAndOddsView() {
            m_OddsViewInfo.setOddsViewByExternalDistance(m_fNowDistance);
            updateAllOdds();
        }

        /// <summary>
        /// Each slot i takes its view info and maps its iViewInfoIndex through the rule to an odds
        /// value. It then gets that value's sprites for the current level, plus the level's line
        /// sprite. With a time above 0, each slot is delayed by its share: 1.0 s over 5 slots gives
        /// 0.2 s each, so slot 3 starts at 0.6 s.
        /// </summary>
        void updateAllOdds(float _fUpdateTime = 0.0f) {
            int iOddsIndex = 0;
            int iOddsCount = m_aryOdds.Length;
            COddsViewInfo.SOddsViewInfo sovViewInfoBuffer;
            float fPerDivTime = _fUpdateTime / m_aryOdds.Length;
            if (fPerDivTime <= 0.0f) {
                for (int i = 0; i < iOddsCount; ++i) {
                    sovViewInfoBuffer = m_OddsViewInfo.getOddsViewInfo(i);
                    iOddsIndex = m_iAryOddsRule[sovViewInfoBuffer.iViewInfoIndex];
                    m_aryOdds[i].setOdds(m_OddsInfo.getOddsInfoSpriteAry(m_iLevel, iOddsIndex),
                            m_sprAryOddsLine[m_iLevel],
                            sovViewInfoBuffer.v3Position, sovViewInfoBuffer.v3Rotation, sovViewInfoBuffer.v3Scale, 0.0f);
                }
            } else {
                for (int i = 0, iCount = m_aryOdds.Length; i < iCount; ++i) {
                    sovViewInfoBuffer = m_OddsViewInfo.getOddsViewInfo(i);
                    iOddsIndex = m_iAryOddsRule[sovViewInfoBuffer.iViewInfoIndex];
                    m_aryOdds[i].setOdds(m_OddsInfo.getOddsInfoSpriteAry(m_iLevel, iOddsIndex),
                        m_sprAryOddsLine[m_iLevel],
                        sovViewInfoBuffer.v3Position, sovViewInfoBuffer.v3Rotation, sovViewInfoBuffer.v3Scale, fPerDivTime * i);
                }
            }
        }

        /// <summary>
        /// Puts the distance back to 0 so the next playOddsAni starts from the top, and moves the
        /// round count on before the callback.
        /// </summary>
        void onOddsAniStop() {
            m_fNowDistance = 0;
            ++m_iRound;
            if (m_CallBack != null) {
                m_CallBack();
            }
        }

        /// <summary>
        /// Returns the last index holding the value, or -1 when it is absent: with rule {5, 10, 5},
        /// odds 5 gives 2.
        /// </summary>
        int getOddsIndex(int _iOdds) {
            int iIndex = -1;
            for (int i = 0; i < m_iAryOddsRule.Length; ++i) {
                if (_iOdds == m_iAryOddsRule[i]) {
                    iIndex = i;
                }
            }

            return iIndex;
        }

        public void pauseAnimation() {
            if (m_AniTweener != null) {
                m_AniTweener.Pause();
            }
        }

        public void unPauseAnimation() {
            if (m_AniTweener != null) {
                m_AniTweener.TogglePause();
            }
        }
    }
}
