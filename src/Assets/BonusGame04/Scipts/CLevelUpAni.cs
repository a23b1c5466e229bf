/*
 * Plays a two-stage level-up effect and then reports its end through a callback. First a blue
 * background image fills in. Then a photo slides up while fading in, holds on screen, and
 * everything is hidden again. initLevelUpAni caches the GameObjects and must run before
 * playLevelUpAni, which stores the callback and starts the chain; each stage starts the next one
 * from its OnComplete. The two tween fields are shared with the pause, resume and destroy
 * handlers, which act on whichever tweens exist.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BonusGame04
{
    /// <summary>
    /// クラス名：レベルアップ演出
    /// クラス説明・引数：レベルアップ演出クラス
    /// </summary>
    public class CLevelUpAni : MonoBehaviour, Public.IBonusPause
    {
        /// <summary>
        /// 定数のコールバック
        /// </summary>
        public delegate void LevelUpAniEndCallBack();

        /// <summary>UI：レベルアップ演出青色背景</summary>
        [SerializeField]
        private Image m_imgBlueBG = null;
        /// <summary>UI：レベルアップ演出写真</summary>
        [SerializeField]
        private Image m_imgLevelUp = null;
        /// <summary>GameObject：レベルアップ演出青色背景</summary>
        private GameObject m_goBlueBG = null;
        /// <summary>GameObject：レベルアップ演出写真</summary>
        private GameObject m_goLevelUp = null;

        /// <summary>Dotween：伸縮背景アニメーション</summary>
        private Tweener m_AniTweener = null;
        /// <summary>Dotween：Sequnceツイーン</summary>
        private Sequence m_seqTweener = null;
        /// <summary>コールバック</summary>
        private LevelUpAniEndCallBack m_CallBack;
        /// <summary>Y軸初期位置</summary>
        [SerializeField]
        private float m_fStartY = -600f;
        /// <summary>背景移動時間</summary>
        [SerializeField]
        private float m_fBGTime = 0.5f;
        /// <summary>写真移動時間</summary>
        [SerializeField]
        private float m_fLevelUpInTime = 1f;
        /// <summary>演出終了後的写真继续演出時間</summary>
        [SerializeField]
        private float m_fEndDelayTime = 1.5f;

        /// <summary>
        /// 処理名：破棄
        /// 処理説明・引数：ゲームオブジェクトを破棄する
        /// </summary>
        private void OnDestroy()
        {
            // Both tweens are killed on destroy so their OnComplete steps do not run after this
            // object is gone.
            if (null != this.m_AniTweener)
            {
                this.m_AniTweener.Kill();
            }
            if (null != this.m_seqTweener)
            {
                this.m_seqTweener.Kill();
            }
        }

        /// <summary>
        /// 処理名：レベルアップ演出の初期化
        /// 処理説明・引数：レベルアップ演出の初期化
        /// </summary>
        public void initLevelUpAni()
        {
            this.m_goBlueBG = this.m_imgBlueBG.gameObject;
            this.m_goLevelUp = this.m_imgLevelUp.gameObject;
            // Starting from the reset state keeps both images hidden and ready for the first play.
            this.reset();
        }

        /// <summary>
        /// 処理名：レベルアップ演出リセット
        /// 処理説明・引数：レベルアップ演出リセット
        /// </summary>
        private void reset()
        {
            this.m_goBlueBG.SetActive(false);
            this.m_goLevelUp.SetActive(false);
            // A fill amount of 0 makes the background invisible even while it is active; the fill
            // tween later grows it to 1.
            this.m_imgBlueBG.fillAmount = 0f;
            // The photo starts below its final place, at Y = m_fStartY (−600 by default), and
            // fully transparent, so the play tween can rise to Y 0 and fade to alpha 1.
            this.m_imgLevelUp.rectTransform.anchoredPosition = new Vector2(0f, this.m_fStartY);
            this.m_imgLevelUp.color = new Color(1f, 1f, 1f, 0f);
        }

        /// <summary>
        /// 処理名：レベルアップ演出
        /// 処理説明・引数：レベルアップ演出
        /// </summary>
        public void playLevelUpAni(LevelUpAniEndCallBack _CallBack)
        {
            // The callback is kept until the whole chain finishes; a second call before then
            // replaces it.
            this.m_CallBack = _CallBack;
            this.m_goBlueBG.SetActive(true);
            this.m_goLevelUp.SetActive(true);
            this.palyBGAni();
        }


        /// <summary>
        /// 処理名：青色背景演出
        /// 処理説明・引数：背景から写真を映るの演出
        /// </summary>
        private void palyBGAni()
        {
            // With the defaults the fill takes 0.5 s, and its completion starts the photo stage,
            // so the stages run one after another.
            this.m_AniTweener = this.m_imgBlueBG.DOFillAmount(1f, this.m_fBGTime).OnComplete(new TweenCallback(this.playLevelUpInAni));
        }

        /// <summary>
        /// 処理名：レベルアップ写真演出
        /// 処理説明・引数：レベルアップ写真の演出
        /// </summary>
        private void playLevelUpInAni()
        {
            this.m_seqTweener = DOTween.Sequence();
            // Move and fade are joined so they run together over m_fLevelUpInTime, then the
            // interval holds the photo; with the defaults this stage lasts 1 + 1.5 = 2.5 s, or 3 s
            // in total with the fill.
            this.m_seqTweener.Append(this.m_imgLevelUp.rectTransform.DOLocalMoveY(0f, this.m_fLevelUpInTime, false).SetEase(Ease.InOutBack))
                .Join(this.m_imgLevelUp.DOFade(1f, this.m_fLevelUpInTime).SetEase(Ease.InBack))
                .AppendInterval(this.m_fEndDelayTime)
                .OnComplete(new TweenCallback(this.doCallBack));
        }

        /// <summary>
        /// 処理名：コールバックを戻る
        /// 処理説明・引数：表示変数もリセット
        /// </summary>
        private void doCallBack()
        {
            // Reset runs before the callback so the effect is already hidden and rewound when the
            // caller continues, and it can be played again.
            this.reset();
            if(null != this.m_CallBack)
            {
                this.m_CallBack();
            }
        }

        /// <summary>
        /// 処理名：アニメーションを一時停止
        /// 処理説明・引数：アニメーションを一時停止
        /// </summary>
        public void pauseAnimation()
        {
            if (null != this.m_AniTweener)
            {
                this.m_AniTweener.Pause();
            }
            if (null != this.m_seqTweener)
            {
                this.m_seqTweener.Pause();
            }
        }

        /// <summary>
        /// 処理名：アニメーションを休止を解除
        /// 処理説明・引数：アニメーションを休止を解除
        /// </summary>
        public void unPauseAnimation()
        {
            if (null != this.m_AniTweener)
            {
                // TogglePause flips the paused state, so this resumes the tweens only when it is
                // paired with an earlier pauseAnimation.
                this.m_AniTweener.TogglePause();
            }
            if (null != this.m_seqTweener)
            {
                this.m_seqTweener.TogglePause();
            }
        }
    }
}
