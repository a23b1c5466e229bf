/*
 * Animates the bet, per-cup scores and the final total. For a positive score, showNomalScore dims
 * the background and zooms a label in from scale 0 while counting up to the score. It then moves
 * the label onto the total text while shrinking it, fades the total text out, adds the score to
 * the running total and fades the text back in before calling back. A score of 0 or less calls
 * back at once. showTotalScore plays the win animation and counts up the total after a 1.5s delay,
 * calling back 1s after the count ends. m_acTwScoreNum drives the bet count, the score count and
 * the total-text fades, so these stages run one after another. init must run first, because it
 * caches the label's RectTransform and start position.
 */
using UnityEngine;
using UITools;
using UnityEngine.UI;
using AcTween;
using UnityEngine.Events;
using Public;

namespace BonusGame06
{
    /// <summary>
    /// 負責分數顯示的腳本
    /// </summary>
    public class ScoreMgr : MonoBehaviour,IBonusPause
    {

        /// <summary>
        /// 戳破杯子時分數顯示
        /// </summary>
        [SerializeField]
        private UIModifiedCharGenerator m_uiMCGShowScore;

        /// <summary>
        /// 分數顯示時間
        /// </summary>
        [SerializeField]
        private float m_fShowScoreTime = 2f;

        /// <summary>
        /// 戳破杯子後分數移動到總分文字的時間
        /// </summary>
        [SerializeField]
        private float m_fMoveScoreTime = 1f;

        /// <summary>
        /// 更新總分顯示到總分文字時間
        /// </summary>
        [SerializeField]
        private float m_fUpdateScoreTime = 0.5f;

        /// <summary>
        /// 最後獎勵的演出動畫
        /// </summary>
        [SerializeField]
        private Animator m_aniYouWin;

        /// <summary>
        /// 分數演出時畫面變暗的背景
        /// </summary>
        [SerializeField]
        private GameObject m_goBlackBG;

        /// <summary>
        /// 總分的顯示文字
        /// </summary>
        [SerializeField]
        private UIModifiedCharGenerator m_textScore;

        /// <summary>
        /// 總分文字淡入淡出用
        /// </summary>
        [SerializeField]
        private CanvasGroup m_canvGroupTextScore;

        /// <summary>
        /// 開始演出時顯示下注
        /// </summary>
        [SerializeField]
        private UIModifiedCharGenerator m_textBet;

        /// <summary>
        /// 顯示下注的持續時間
        /// </summary>
        [SerializeField]
        private float m_fShowBetTime;
        /// <summary>
        /// 分數直線放大的效果
        /// </summary>
        [SerializeField]
        private AnimationCurve m_aniCurveZoomIn;
        /// <summary>
        /// 分數開始跳動數字到目標數字的效果
        /// </summary>
        [SerializeField]
        private AnimationCurve m_aniCurveWashScore;
        /// <summary>
        /// 分數顯示移動到的地方
        /// </summary>
        [SerializeField]
        private RectTransform m_rtfMoveTarget;
        /// <summary>
        /// 分數縮小到文字大小的效果
        /// </summary>
        [SerializeField]
        private AnimationCurve m_aniCurveZoomOut;
        /// <summary>
        /// 分數位移的效果
        /// </summary>
        [SerializeField]
        private AnimationCurve m_aniCurveMove;


        /// <summary>
        /// 分數顯示的transform
        /// </summary>
        private RectTransform m_rtfShowScore;

        /// <summary>
        /// Drives the label scale through setScoreScale, first zooming in and then zooming out.
        /// </summary>
        private AcTween.CAcTweenCore m_acTwScoreScale = new AcTween.CAcTweenCore(1, 0, 1);

        private CAcMoveTween_v2 m_acTwScoreMove = new CAcMoveTween_v2();

        /// <summary>
        /// This tween is reconfigured at every stage, for counting numbers and for fading text
        /// alpha, so a new stage on it takes over from the previous one.
        /// </summary>
        private AcTween.CAcTweenCore m_acTwScoreNum = new AcTween.CAcTweenCore(1, 0, 1);

        /// <summary>
        /// showNomalScore and showTotalScore both overwrite this callback. showBet passes its
        /// callback straight to the tween instead.
        /// </summary>
        private UnityAction m_uaScoreAniCallback;
        private AcTween.CVirtualTween m_acShowDelayTimer = new AcTween.CVirtualTween();

        /// <summary>
        /// The label's anchored start position, captured in init and restored before each score
        /// display.
        /// </summary>
        private Vector2 m_v2ShowScoreInitValue = new Vector2();

        /// <summary>
        /// 此輪的新增分數
        /// </summary>
        private int m_iAddScore;
        /// <summary>
        /// 累積的總分
        /// </summary>
        private int m_iNowScore;

        [SerializeField]
        private BonusSoundMgr m_soundMgr;

        /// <summary>
        /// 動畫是否更新
        /// </summary>
        private bool m_bAcAniActive = true;

        public void init()
        {
            m_rtfShowScore = m_uiMCGShowScore.GetComponent(typeof(RectTransform)) as RectTransform;
            //fix:以免Canvas Render也參雜黑色
            m_goBlackBG.SetActive(false);
            m_uiMCGShowScore.ShowWords(string.Empty);
            m_v2ShowScoreInitValue = m_rtfShowScore.anchoredPosition;
        }

        /// <summary>
        /// 顯示下注數字跳動 結束後執行callback
        /// </summary>
        /// <param name="_iBet"></param>
        public void showBet(int _iBet, UnityAction _uaScoreAniCallback)
        {
            // The first argument is the end value and the second is the start, so the display
            // counts from 0 up to the bet.
            m_acTwScoreNum.setTargetValue(_iBet, 0)
                .setDurationTime(m_fShowBetTime)
                .setAnimationCurve(m_aniCurveWashScore)
                .setUpdateCallBack(setBet)
                .setAniEndCallBack(_uaScoreAniCallback)
                .playTween();
        }

        /// <summary>
        /// 顯示戳破杯子後的分數
        /// </summary>
        /// <param name="_iScore">分數</param>
        /// <param name="_uaScoreAniCallback">演出結束後callback</param>
        public void showNomalScore(int _iScore, UnityAction _uaScoreAniCallback)
        {
            m_uaScoreAniCallback = _uaScoreAniCallback;
            // A score of 0 or less skips the whole sequence and leaves the total unchanged.
            if (0 < _iScore)
            {
                m_iAddScore = _iScore;
                m_goBlackBG.SetActive(true);
                // Each score display starts at the original spot with scale 0, so the label is
                // invisible until the zoom begins.
                m_rtfShowScore.anchoredPosition = m_v2ShowScoreInitValue;
                m_rtfShowScore.localScale = Vector3.zero;
                m_uiMCGShowScore.ShowWords("0");

                m_acTwScoreScale.setTargetValue(1, 0)
                    .setDurationTime(m_fShowScoreTime)
                    .setAnimationCurve(m_aniCurveZoomIn)
                    .setUpdateCallBack(setScoreScale)
                    .setAniEndCallBack(moveScoreToText)
                    .playTween();

                // The count ends 0.7s before the zoom does; with m_fShowScoreTime at 2, it takes
                // 1.3s, so the number has settled before the move. The null end callback clears
                // any callback left on this shared tween by an earlier stage.
                m_acTwScoreNum.setTargetValue(m_iAddScore, 0)
                    .setDurationTime(m_fShowScoreTime - 0.7f)
                    .setAnimationCurve(m_aniCurveWashScore)
                    .setUpdateCallBack(setScoreShow)
                    .setAniEndCallBack(null)
                    .playTween();
            }
            else
            {
                doScoreAniCallback();
            }
        }

        /// <summary>
        /// 移動顯示的分數到總分文字
        /// </summary>
        private void moveScoreToText()
        {
            // The target's world position is converted into this object's local space. Move and
            // shrink share the same duration, and only the scale tween carries the end callback
            // that continues the chain.
            m_acTwScoreMove.setMoveTarget(m_rtfShowScore, transform.InverseTransformPoint(m_rtfMoveTarget.position))
                .setDurationTime(m_fMoveScoreTime)
                .setAnimationCurve(m_aniCurveMove)
                .playTween();

            m_acTwScoreScale.setTargetValue(0, 1)
                .setDurationTime(m_fMoveScoreTime)
                .setAnimationCurve(m_aniCurveZoomOut)
                .setUpdateCallBack(setScoreScale)
                .setAniEndCallBack(updateScore)
                .playTween();
        }

        /// <summary>
        /// 分數顯示文字消失 以免到文字時有重疊
        /// 分數文字淡出效果
        /// </summary>
        private void updateScore()
        {
            m_goBlackBG.SetActive(false);
            // The shared tween now fades the total text from alpha 1 to 0 in half of
            // m_fUpdateScoreTime.
            m_acTwScoreNum.setTargetValue(0, 1)
                .setDurationTime(m_fUpdateScoreTime * 0.5f)
                .setUpdateCallBack(setTextAlpha)
                .setAniEndCallBack(ScoreFadeIn)
                .playTween();
        }
 
        /// <summary>
        /// 總分文字淡入
        /// </summary>
        private void ScoreFadeIn()
        {
            // The total is changed while the text is invisible. "N0" adds group separators, for
            // example 1234567 becomes "1,234,567" under an English culture. With
            // m_fUpdateScoreTime at 0.5, the text takes 0.25s to fade out and 0.25s to fade in.
            m_iNowScore += m_iAddScore;
            m_textScore.ShowWords(m_iNowScore.ToString("N0"));
            m_acTwScoreNum.setTargetValue(1, 0)
                .setDurationTime(m_fUpdateScoreTime * 0.5f)
                .setUpdateCallBack(setTextAlpha)
                .setAniEndCallBack(doScoreAniCallback)
                .playTween();
        }


        /// <summary>
        /// 最後獎金畫面
        /// </summary>
        public void showTotalScore(int _iTotalScore,UnityAction _uaScoreAniCallback)
        {
            m_uaScoreAniCallback = _uaScoreAniCallback;
            m_aniYouWin.gameObject.SetActive(true);
            m_aniYouWin.enabled = true;
            // Plays from normalized time 0 on layer 0, so the win animation restarts on every
            // call.
            m_aniYouWin.Play("Youwin", 0, 0f);

            m_rtfShowScore.anchoredPosition = m_v2ShowScoreInitValue;
            m_uiMCGShowScore.ShowWords(string.Empty);
            // The label is reset to full size with empty text, so it appears only once counting
            // starts.
            m_rtfShowScore.localScale = Vector3.one;

            m_soundMgr.playSound("ngCoin");
            // The counting sound starts after 1.5s, matching the 1.5s delay set on the count tween
            // below.
            m_acShowDelayTimer.delayToCallback(1.5f, playCoinSound);

            m_acTwScoreNum.setDelay(1.5f).setTargetValue(_iTotalScore, 0)
                .setDurationTime(m_fShowScoreTime - 0.7f)
                .setAnimationCurve(m_aniCurveWashScore)
                .setUpdateCallBack(setScoreShow)
                .setAniEndCallBack(onTotalScoreShowEnd)
                .playTween();
        }

        private void onTotalScoreShowEnd()
        {
            m_soundMgr.stopSound("ngCounting");
            // The same delay timer that started the counting sound now waits 1s before the
            // callback.
            m_acShowDelayTimer.delayToCallback(1f, doScoreAniCallback);
        }

        private void playCoinSound()
        {
            m_soundMgr.playSound("ngCounting");       
        }

        #region 動畫更新用函數
        private void setScoreScale(float _fScale)
        {
            // Only x and y scale; z stays 1.
            m_rtfShowScore.localScale = new Vector3(_fScale, _fScale, 1);
        }

        private void setScoreShow(float _fScore)
        {
            // The float is rounded to the nearest integer before formatting, so 1234.6 shows as
            // "1,235".
            m_uiMCGShowScore.ShowWords(Mathf.RoundToInt(_fScore).ToString("N0"));
        }

        private void setTextAlpha(float _fAlpha)
        {
            m_canvGroupTextScore.alpha = _fAlpha;
        }

        private void setBet(float _fBet)
        {
            m_textBet.ShowWords(Mathf.RoundToInt(_fBet).ToString("N0"));
        }
        #endregion
        private void doScoreAniCallback()
        {
            if (m_uaScoreAniCallback != null)
            {
                m_uaScoreAniCallback();
            }
        }

        private void Update()
        {
            if (m_bAcAniActive)
            {
                // The tweens advance only here, so while m_bAcAniActive is false, every step of
                // the score chain waits.
                m_acTwScoreNum.UpdateTween();
                m_acTwScoreScale.UpdateTween();
                m_acTwScoreMove.UpdateTween();


                m_acShowDelayTimer.UpdateTween();
            }
        }

        public void pauseAnimation()
        {
            // Setting the animator speed to 0 freezes the win animation, which does not depend on
            // Update.
            m_aniYouWin.speed = 0;
            m_bAcAniActive = false;
        }

        public void unPauseAnimation()
        {
            m_aniYouWin.speed = 1f;
            m_bAcAniActive = true;
        }
    }
}
