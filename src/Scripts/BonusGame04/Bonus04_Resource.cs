/*
 * Drives the on-screen animations of a bonus round: a penguin that starts, slides at a chosen
 * speed, stops and celebrates; an intro banner; a blinking score; a ping-pong power meter; a
 * shining start button; and the win display. Each component stores one completion delegate and
 * invokes it once its chain of Animator states or DOTween tweens and delayed calls finishes, so
 * the owning game logic advances step by step through these callbacks. Every class implements
 * IBonusPause by freezing Animator speed and pausing its stored tweens, then resuming them.
 * OnDestroy kills the stored tweens so no callback runs on a destroyed object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using UITools;
using Public;

/// 打企鵝 ，BONUS GAME 4

namespace BonusGame04
{
#region 動畫模組
    /// <summary>
    /// 企鵝 動畫 模組
    /// </summary>
    public class CPenguin : MonoBehaviour
        ,IBonusPause
    {
        [SerializeField]
        Animator m_aniPengine;
        [SerializeField]
        BonusSoundMgr m_SoundMgr;

        /// <summary>
        /// Multiplier picked by playRunAni; it is pushed to the Animator only later, in
        /// onIdelToRunAniEnd.
        /// </summary>
        float m_fRunningSpeed;

        /// <summary>
        /// Set in playStartAni and cleared by the first run transition, so the forward move tween
        /// is created at most once per start even if the transition is entered again.
        /// </summary>
        bool m_bPengineForward;

        [SerializeField]
        Vector3 m_v3ReadyPosition = new Vector3(0f, -130f, -200f);

        [SerializeField]
        Vector3 m_v3RunningPosition = new Vector3(0f, -80f, -280f);

        [SerializeField]
        float m_fMaveTime = 1.5f;

        /// <summary>
        /// Indexed by power level: level 0 gives 1x up to level 3 giving 2x.
        /// </summary>
        float[] m_fAryRunSpeed = 
            new float[] 
            {
                1f,
                1.33f,
                1.66f,
                2f
            };

        public delegate void PenguinEndCallBack();
        PenguinEndCallBack m_CallBack;

        Tweener m_AniTweener;

        void OnDestroy()
        {
            if (m_AniTweener != null)
                m_AniTweener.Kill();
        }

        #region 啟動動畫 Start

        /// <summary>
        /// Resets to the ready position and restarts the Start state from time 0; the callback is
        /// kept until onStartAniEnd passes control back.
        /// </summary>
        public void playStartAni(PenguinEndCallBack _CallBack)
        {
            m_CallBack = _CallBack;
            transform.localPosition = m_v3ReadyPosition;

            m_aniPengine.enabled = true;
            m_bPengineForward = true;
            gameObject.SetActive(true);
            m_aniPengine.Play("Start", 0, 0f);
        }

        void onStartAniEnd()
        {
            doCallBack();
        }

        #endregion


        #region 開跑 動畫 Running

        /// <summary>
        /// Out-of-range levels fall back to index 0, e.g. level 2 gives 1.66 while level 5 or -1
        /// gives 1.
        /// </summary>
        public void playRunAni(int _iPowerLevel)
        {
            if(0<=_iPowerLevel && m_fAryRunSpeed.Length>_iPowerLevel)
                m_fRunningSpeed = m_fAryRunSpeed[_iPowerLevel];
            else
                m_fRunningSpeed = m_fAryRunSpeed[0];

            m_aniPengine.SetBool("bReadyToRun", true);
        }

        /// <summary>
        /// Moves the penguin from m_v3ReadyPosition toward m_v3RunningPosition over m_fMaveTime
        /// seconds, guarded by m_bPengineForward.
        /// </summary>
        void onIdelToRunAniStart()
        {
            if (m_bPengineForward)
            {
                m_bPengineForward = false;
                m_AniTweener = transform.DOLocalMove(m_v3RunningPosition, m_fMaveTime);
            }
        }

        /// <summary>
        /// Clears the ready flag so the transition does not repeat, applies the stored speed
        /// multiplier and starts the looping slide sound, which stopRunAndPlayStopAni later stops.
        /// </summary>
        void onIdelToRunAniEnd()
        {
            m_aniPengine.SetBool("bReadyToRun", false);
            m_aniPengine.SetFloat("fRunningSpeed", m_fRunningSpeed);

            m_SoundMgr.playSound("ngSlide", true, false,1f);
        }


        #endregion


        #region 停止時動畫 Stop

        /// <summary>
        /// Replaces the stored callback; it is invoked from onWinAniEnd, not when the stop itself
        /// completes.
        /// </summary>
        public void stopRunAndPlayStopAni(PenguinEndCallBack _CallBack)
        {
            m_CallBack = _CallBack;
            m_aniPengine.SetTrigger("RunToStop");

            m_SoundMgr.stopSound("ngSlide");
        }


        /// <summary>
        /// Resets the win counter so that the next onWinAniEnd is treated as the first.
        /// </summary>
        void onRunToStopAniEnd()
        {
            m_aniPengine.SetInteger("iWinAniCount", 0);
        }

        #endregion

        #region 勝利時動畫

        /// <summary>
        /// Only the first call after a stop (count 0) fires the callback; later calls only
        /// increment the Animator integer, so the callback is invoked once per stop.
        /// </summary>
        void onWinAniEnd()
        {
            if (m_aniPengine.GetInteger("iWinAniCount") == 0)
            {
                doCallBack();
            }

            m_aniPengine.SetInteger("iWinAniCount", m_aniPengine.GetInteger("iWinAniCount") + 1);
        }

        #endregion


        #region 動畫 WinToIdle

        public void playWinToIdle(PenguinEndCallBack _CallBack)
        {
            m_CallBack = _CallBack;
            m_aniPengine.SetBool("bWinToIdel", true);
        }

        /// <summary>
        /// Clears the transition flag before calling back so the state is not re-entered on the
        /// next round.
        /// </summary>
        void OnStopToIdleEnd()
        {
            m_aniPengine.SetBool("bWinToIdel", false);
            doCallBack();
        }

        #endregion

        /// <summary>
        /// 隱藏企鵝
        /// </summary>
        public void hidePenguin()
        {
            // Disables the Animator along with the object; playStartAni re-enables it.
            m_aniPengine.enabled = false;
            gameObject.SetActive(false);
        }

        void doCallBack()
        {
            if (m_CallBack != null)
                m_CallBack();
        }

        #region IBonusPause

        /// <summary>
        /// Freezes the Animator by speed 0 and pauses the move tween; unPauseAnimation should
        /// follow a matching pause because TogglePause flips the tween's state.
        /// </summary>
        public void pauseAnimation()
        {
            m_aniPengine.speed = 0f;
            if (m_AniTweener != null)
                m_AniTweener.Pause();
        }

        public void unPauseAnimation()
        {
            m_aniPengine.speed = 1f;
            if (m_AniTweener != null)
                m_AniTweener.TogglePause();
        }

        #endregion

    }

    /// <summary>
    /// RUNNING 前 動畫
    /// </summary>
    public class CReadyAni : MonoBehaviour
        , IBonusPause
    {

        [SerializeField]
        Image m_imgBlueBG;
        [SerializeField]
        Image m_imgReady;
        [SerializeField]
        float m_fStartX = 1000;

        [SerializeField]
        float m_fBGTime = 0.5f;
        [SerializeField]
        float m_fReadyInTime = 1f;

        [SerializeField]
        float m_fEndDelayTime = 1.5f;

        [SerializeField]
        Animator m_aniFade;

        [SerializeField]
        Animator m_aniBtnFade;


        /// <summary>
        /// Cached by initReadyAni, so initReadyAni must run before reset, playReadyAni or
        /// stopFadeAni.
        /// </summary>
        GameObject m_goBlueBG;
        GameObject m_goReady;

        Sequence m_seqTweener;
        Tween m_twTimer;

        public delegate void ReadyAniEndCallBack();
        ReadyAniEndCallBack m_CallBack;

        void OnDestroy()
        {
            if (m_seqTweener != null)
                m_seqTweener.Kill();

            if (m_twTimer != null)
                m_twTimer.Kill();
        }

        /// <summary>
        /// Leaves both fade Animators off until playFadeAni and puts the banner in its hidden
        /// starting state.
        /// </summary>
        public void initReadyAni()
        {
            m_aniFade.enabled = false;
            m_aniBtnFade.enabled = false;

            m_goBlueBG = m_imgBlueBG.gameObject;
            m_goReady = m_imgReady.gameObject;

            reset();
        }

        /// <summary>
        /// Empties the blue fill and parks the Ready image at x = m_fStartX so the intro can slide
        /// it in.
        /// </summary>
        void reset()
        {
            m_goBlueBG.SetActive(false);
            m_goReady.SetActive(false);

            m_imgBlueBG.fillAmount = 0f;
            m_imgReady.rectTransform.anchoredPosition = new Vector2(m_fStartX, 0f);
        }


        /// <summary>
        /// Forces the Ready image opaque white before showing it, then starts the intro sequence;
        /// the callback fires after the intro plus m_fEndDelayTime.
        /// </summary>
        public void playReadyAni(ReadyAniEndCallBack _CallBack)
        {
            m_CallBack = _CallBack;

            m_goBlueBG.SetActive(true);
            m_imgReady.color = Color.white;
            m_goReady.SetActive(true);

            playReadyInAni();
        }

        #region 入場動畫
        /// <summary>
        /// The fill and the slide run in parallel, so the sequence lasts the longer of the two:
        /// with defaults, 0.5 s fill and 1 s slide give 1 s, and onReadyAniEnd then adds 1.5 s,
        /// about 2.5 s before the callback.
        /// </summary>
        void playReadyInAni()
        {
            m_seqTweener = DOTween.Sequence();

            m_seqTweener.Append(m_imgBlueBG.DOFillAmount(1f, m_fBGTime))
                .Join(m_imgReady.rectTransform.DOLocalMoveX(0f, m_fReadyInTime).SetEase(Ease.InOutBack))

                .OnComplete(onReadyAniEnd);
        }
        #endregion



        /// <summary>
        /// Restarts both fade states from time 0, independently of the intro sequence and its
        /// callback.
        /// </summary>
        public void playFadeAni()
        {
            m_aniFade.enabled = true;
            m_aniFade.Play("ReadyAni", 0, 0f);

            m_aniBtnFade.enabled = true;
            m_aniBtnFade.Play("BtnShine", 0, 0f);
        }

        /// <summary>
        /// Hides the banner objects but does not reset fill or position; reset does that.
        /// </summary>
        public void stopFadeAni()
        {
            m_aniFade.enabled = false;
            m_aniBtnFade.enabled = false;

            m_goBlueBG.SetActive(false);
            m_goReady.SetActive(false);
        }

        /// <summary>
        /// 動畫做完
        /// </summary>
        void onReadyAniEnd()
        {
            // The third argument makes the delay ignore Unity's time scale, so slowing time does
            // not lengthen it; only pauseAnimation stops it.
            m_twTimer = DOVirtual.DelayedCall(m_fEndDelayTime, doCallBack,true);

        }

        void doCallBack()
        {
            if (m_CallBack != null)
                m_CallBack();
        }

        #region IBonusPause
        public void pauseAnimation()
        {
            m_aniFade.speed = 0f;
            m_aniBtnFade.speed = 0f;
            if (m_seqTweener != null)
                m_seqTweener.Pause();
            if (m_twTimer != null)
                m_twTimer.Pause();
        }

        public void unPauseAnimation()
        {
            m_aniFade.speed = 1f;
            m_aniBtnFade.speed = 1f;
            if (m_seqTweener != null)
                m_seqTweener.TogglePause();
            if (m_twTimer != null)
                m_twTimer.TogglePause();
        }

        #endregion

    }


    /// <summary>
    /// 分數 跳動
    /// </summary>
    public class CScoreAni : MonoBehaviour
        , IBonusPause
    {
        /// <summary>
        /// Number of fade-out and fade-in cycles before the new score is revealed.
        /// </summary>
        [SerializeField]
        int m_iFadeTimes = 2;
        [SerializeField]
        float m_fFadeTime = 0.25f;
        [SerializeField]
        float m_fDelayTime = 0.5f;

        [SerializeField]
        UIModifiedCharGenerator m_textScoreValue;
        [SerializeField]
        CanvasGroup m_canvGroupTextScoreValue;
        string m_sScore;

        int m_iFadeCounter;

        public delegate void ScoreAniEndCallBack();
        ScoreAniEndCallBack m_CallBack;

        Tweener m_AniTweener;
        Tween m_twTimer;

        void OnDestroy()
        {
            if (m_AniTweener != null)
                m_AniTweener.Kill();
            if (m_twTimer != null)
                m_twTimer.Kill();
        }

        /// <summary>
        /// Shows the score at once, formatted with thousands separators by "N0" (e.g. 12345 in a
        /// culture using commas becomes "12,345").
        /// </summary>
        public void initScore(int _iScore)
        {
            m_textScoreValue.ShowWords(_iScore.ToString("N0"));
        }

        /// <summary>
        /// The score is formatted now but not shown until the final fade-in; the counter reset lets
        /// the component be replayed.
        /// </summary>
        public void playScoreAni(int _iScore, ScoreAniEndCallBack _CallBack)
        {
            m_CallBack = _CallBack;

            m_sScore = _iScore.ToString("N0");

            m_iFadeCounter = 0;

            m_twTimer = DOVirtual.DelayedCall(0.1f, playFadeOut, true);

        }

        void playFadeOut()
        {
            m_AniTweener = m_canvGroupTextScoreValue.DOFade(0f, m_fFadeTime).OnComplete(playFadeIn);
        }

        /// <summary>
        /// With m_iFadeTimes = 2: out, in (count 1), out, then on count 2 the new text is set and
        /// the last fade-in leads to the delayed callback. A value of 1 or less gives one out/in
        /// cycle.
        /// </summary>
        void playFadeIn()
        {
            m_iFadeCounter++;
            if (m_iFadeCounter < m_iFadeTimes)
            {
                m_AniTweener = m_canvGroupTextScoreValue.DOFade(1f, m_fFadeTime).OnComplete(playFadeOut);
            }
            else
            {
                m_textScoreValue.ShowWords(m_sScore);
                m_AniTweener = m_canvGroupTextScoreValue.DOFade(1f, m_fFadeTime).OnComplete(delayToCallBack);
            }
        }

        /// <summary>
        /// Waits m_fDelayTime (0.5 s by default) after the text is fully visible, ignoring time
        /// scale.
        /// </summary>
        void delayToCallBack()
        {
            m_twTimer = DOVirtual.DelayedCall(m_fDelayTime, doCallBack, true);
        }


        void doCallBack()
        {
            if (m_CallBack != null)
                m_CallBack();
        }


        #region IBonusPause

        public void pauseAnimation()
        {
            if (m_AniTweener != null)
                m_AniTweener.Pause();
            if (m_twTimer != null)
                m_twTimer.Pause();
        }

        public void unPauseAnimation()
        {
            if (m_AniTweener != null)
                m_AniTweener.TogglePause();
            if (m_twTimer != null)
                m_twTimer.TogglePause();
        }

        #endregion

    }

    /// <summary>
    /// 企鵝 力道 指示
    /// </summary>
    public class CSpeedIndicator : MonoBehaviour
        , IBonusPause
    {
        [SerializeField]
        Image m_imgForceValue;
        [SerializeField]
        RectTransform m_rtfFoeceArrow;


        [SerializeField]
        float m_fStartForce = 0.1f;
        [SerializeField]
        float m_fEndForce = 1f;

        [SerializeField]
        float m_fStartArrowPositionY = -70f;
        [SerializeField]
        float m_fEndArrowPositionY = 110f;

        [SerializeField]
        float m_fRunTime = 5f;

        /// <summary>
        /// Normalized meter position from 0 to 0.999, written by the tween and read by
        /// updateIndicator and getIndicatorValue.
        /// </summary>
        float m_fIndicatorValue;

        float m_fDeltaForce;
        float m_fDeltaArrowPositionY;

        float m_fArrowPositionX;

        Tweener m_tweValueTweener;

        void OnDestroy()
        {
            if (m_tweValueTweener != null)
                m_tweValueTweener.Kill();
        }

        /// <summary>
        /// Precomputes the ranges (defaults: |0.1 - 1| = 0.9 fill, |-70 - 110| = 180 arrow units)
        /// and keeps the arrow's x. Creating and killing a tween at once leaves m_tweValueTweener
        /// assigned, because stopIndicatorAni kills it without a null check.
        /// </summary>
        public void initIndicator()
        {
            m_fDeltaForce = Mathf.Abs(m_fStartForce - m_fEndForce);
            m_fDeltaArrowPositionY = Mathf.Abs(m_fStartArrowPositionY - m_fEndArrowPositionY);
            m_fArrowPositionX = m_rtfFoeceArrow.anchoredPosition.x;

            playIndicatorAni();
            stopIndicatorAni();
        }

        public void playIndicatorAni()
        {
            valuePingPong(0f, 0.999f);
        }

        /// <summary>
        /// DOTween.To starts from the getter's current value, not from _fFrom; _fFrom only becomes
        /// the next target, so each completion reverses direction and the meter swings between 0
        /// and 0.999 every m_fRunTime seconds.
        /// </summary>
        void valuePingPong(float _fFrom, float _fTo)
        {
            m_tweValueTweener = DOTween.To(()=> { return m_fIndicatorValue;}
                                            , (_Value)=> { m_fIndicatorValue = _Value;}
                                            ,  _fTo
                                            , m_fRunTime)
                .SetEase(Ease.Linear)
                .OnUpdate(updateIndicator)
                .OnComplete(()=> 
                            {
                                valuePingPong(_fTo, _fFrom);
                            });
        }

        public void stopIndicatorAni()
        {
            m_tweValueTweener.Kill();
        }

        /// <summary>
        /// Because the tween starts at the current value, this resumes from where stopIndicatorAni
        /// froze the meter and heads toward 0.999.
        /// </summary>
        public void continueIndicatorAni()
        {
            valuePingPong(0f, 0.999f);
        }

        /// <summary>
        /// Read after stopIndicatorAni to get the chosen power as a 0 to 0.999 fraction.
        /// </summary>
        public float getIndicatorValue()
        {
            return m_fIndicatorValue;
        }

        /// <summary>
        /// Maps the value linearly onto both visuals: at 0.5 the arrow sits at 180 * 0.5 - 70 = 20
        /// and the fill is 0.5 * 0.9 + 0.1 = 0.55.
        /// </summary>
        void updateIndicator()
        {
            m_rtfFoeceArrow.anchoredPosition = new Vector2(m_fArrowPositionX, m_fDeltaArrowPositionY * m_fIndicatorValue + m_fStartArrowPositionY);
            m_imgForceValue.fillAmount = m_fIndicatorValue * m_fDeltaForce + m_fStartForce;
        }

        #region IBonusPause

        public void pauseAnimation()
        {
            if (m_tweValueTweener != null)
                m_tweValueTweener.Pause();
        }

        public void unPauseAnimation()
        {
            if (m_tweValueTweener != null)
                m_tweValueTweener.TogglePause();
        }

        #endregion

    }


    /// <summary>
    /// 開始按鈕 光動畫
    /// </summary>
    public class CStartBtnAni : MonoBehaviour 
        , IBonusPause
    {
        [SerializeField]
        Image m_imgShineStart;
        bool m_bBtnDown;
        [SerializeField]
        float m_fFadeTime = 0.5f;
        /// <summary>
        /// Duration of each half of the shine blink; each DOFade reads it when it is created, so a
        /// change takes effect on the next half.
        /// </summary>
        float m_fNowFadeTime = 0.5f;

        Tweener m_FadeTweener;

        Tween m_twTimer;

        void OnDestroy()
        {
            if (m_FadeTweener != null)
                m_FadeTweener.Kill();
            if(m_twTimer!=null)
                m_twTimer.Kill();
        }

        public void init()
        {
            m_imgShineStart.gameObject.SetActive(false);
            m_bBtnDown = false;
        }

        /// <summary>
        /// Starts at alpha 0 and loops fade in and out; after 4 s (ignoring time scale) the
        /// half-period drops to a third, e.g. 0.5 s becomes 0.165 s, so the shine blinks faster.
        /// </summary>
        public void playStartShine()
        {
            m_imgShineStart.color = new Color(1f, 1f, 1f, 0f);
            m_imgShineStart.gameObject.SetActive(true);
            m_fNowFadeTime = m_fFadeTime;
            playFadeIn();
            m_twTimer = DOVirtual.DelayedCall(4f, () => { m_fNowFadeTime *= .33f; }, true);
        }

        void playFadeOut()
        {
            m_FadeTweener = m_imgShineStart.DOFade(0f, m_fNowFadeTime).OnComplete(playFadeIn);
        }

        void playFadeIn()
        {
            m_FadeTweener = m_imgShineStart.DOFade(1f, m_fNowFadeTime).OnComplete(playFadeOut);
        }

        /// <summary>
        /// Pressing stops the shine; m_bBtnDown lets exit and enter events restart or stop it while
        /// the press is held.
        /// </summary>
        public void onPointerDown()
        {
            m_bBtnDown = true;

            stopFadeAni();
        }

        public void onPointerUp()
        {
            m_bBtnDown = false;
        }

        /// <summary>
        /// Dragging off the button while still pressed restarts the shine from alpha 0 with a new
        /// speed-up timer.
        /// </summary>
        public void onPointerExit()
        {
            if(m_bBtnDown)
                playStartShine();
        }

        public void onPointerEnter()
        {
            if (m_bBtnDown)
                stopFadeAni();
        }

        /// <summary>
        /// Kills only the fade tween; the speed-up timer is left running.
        /// </summary>
        public void stopFadeAni()
        {
            m_imgShineStart.gameObject.SetActive(false);
            if (m_FadeTweener != null)
                m_FadeTweener.Kill();
        }

        #region IBonusPause

        public void pauseAnimation()
        {
            if (m_FadeTweener != null)
                m_FadeTweener.Pause();
            if (m_twTimer != null)
                m_twTimer.Pause();
        }

        public void unPauseAnimation()
        {
            if (m_FadeTweener != null)
                m_FadeTweener.TogglePause();
            if (m_twTimer != null)
                m_twTimer.TogglePause();
        }

        #endregion

    }

    /// <summary>
    /// 勝利 動畫
    /// </summary>
    public class CWinAni : MonoBehaviour 
        , IBonusPause
    {
        [SerializeField]
        Image m_imgWin;
        [SerializeField]
        GameObject m_goBlackBG;
        [SerializeField]
        RectTransform m_rtfWin;

        [SerializeField]
        float m_fTargetHight = 10f;
        [SerializeField]
        float m_fCallBackDelay = 2f;

        [SerializeField]
        float m_fFallInTime = 1.5f;

        [SerializeField]
        CWinScore m_ScoreAni;

        [SerializeField]
        AnimationCurve m_aniCurveEndScale;

        /// <summary>
        /// The score sits at one height for a round win and at another for the total-win screen;
        /// both are set before each play.
        /// </summary>
        [SerializeField]
        float m_fWinScorePositionY = -780f;
        [SerializeField]
        float m_fTotalWinScorePositionY = -150f;


        int m_iScore;

        public delegate void WinAniEndCallBack();
        WinAniEndCallBack m_CallBack;

        Tweener m_AniTweener;
        Tween m_twTimer;

        void OnDestroy()
        {
            if (m_AniTweener != null)
                m_AniTweener.Kill();
            if (m_twTimer != null)
                m_twTimer.Kill();
        }

        #region 動畫

        /// <summary>
        /// Hides the win image and the dark backdrop; the total-win flow turns them on.
        /// </summary>
        public void initWinAni()
        {
            m_goBlackBG.SetActive(false);
            m_imgWin.enabled = false;
            m_ScoreAni.initScoreAni();
        }

        /// <summary>
        /// Round win: resets the score display, places it at m_fWinScorePositionY, and after the
        /// score animation moves it to its target before the callback.
        /// </summary>
        public void playWinAni(int _iScore,WinAniEndCallBack _CallBack)
        {
            m_CallBack = _CallBack;

            m_iScore = _iScore;
            m_ScoreAni.resetScore();

            m_ScoreAni.setPositionY(m_fWinScorePositionY);

            m_ScoreAni.playScoreAni(m_iScore, onWinAniEnd);
        }

        void onWinAniEnd()
        {
            m_ScoreAni.moveScoreToTarget(doCallBack);
        }

        /// <summary>
        /// Total win: shows the backdrop and Win image, drops the image to y = m_fTargetHight over
        /// m_fFallInTime with a bouncing ease, then plays the score.
        /// </summary>
        public void playTotalWinAni(int _iScore,WinAniEndCallBack _CallBack)
        {
            m_CallBack = _CallBack;

            m_iScore = _iScore;

            m_imgWin.enabled = true;
            m_goBlackBG.SetActive(true);

            m_ScoreAni.resetScore();
            m_ScoreAni.setPositionY(m_fTotalWinScorePositionY);

            m_AniTweener = m_rtfWin.DOLocalMoveY(m_fTargetHight, m_fFallInTime)
                                   .SetEase(Ease.OutBounce)
                                   .OnComplete(onTotalWinAniEnd);
        }

        void onTotalWinAniEnd()
        {
            m_ScoreAni.playScoreAni(m_iScore, onScoreAniEnd);
        }

        /// <summary>
        /// The pulse scales to 1.1 over 2 s per loop with SetLoops(-1), so it keeps going after the
        /// callback fires m_fCallBackDelay seconds later; it stops only when it is killed in
        /// OnDestroy, and pauseAnimation only pauses it.
        /// </summary>
        void onScoreAniEnd()
        {
            m_AniTweener = m_rtfWin.DOScale(1.1f, 2f).SetEase(m_aniCurveEndScale).SetLoops(-1);
            m_twTimer = DOVirtual.DelayedCall(m_fCallBackDelay, doCallBack, true);

        }

        void doCallBack()
        {
            if (m_CallBack != null)
                m_CallBack();
        }


        #endregion

        #region IBonusPause

        /// <summary>
        /// Pauses the current stored tween and timer; unPauseAnimation resumes them with
        /// TogglePause, so the two calls must come in pairs.
        /// </summary>
        public void pauseAnimation()
        {
            if (m_AniTweener != null)
                m_AniTweener.Pause();
            if (m_twTimer != null)
                m_twTimer.Pause();
        }

        public void unPauseAnimation()
        {
            if (m_AniTweener != null)
                m_AniTweener.TogglePause();
            if (m_twTimer != null)
                m_twTimer.TogglePause();
        }

        #endregion

    }

    #endregion
}
