/*
 * Shows how many extra lives were gained and then updates the life counter. playLifeAni picks one
 * of three paths by the count. A count of 3 runs a logo that slides in from the right and out to
 * the left. A count of 1 or 2 runs a number sprite that shrinks and fades in, and any other value
 * skips straight to the end step. Both animations darken the screen with a black background and
 * hide it again in their OnComplete. Every path ends in doCallBack, which writes the stored count
 * to CLifeUI and then calls the caller's callback.
 */
using Public;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BonusGame04
{
    /// <summary>
    /// クラス名：残機演出
    /// クラス説明・引数：残機獲得演出クラス
    /// </summary>
    public class CLifeAni : MonoBehaviour, Public.IBonusPause
    {
        /// <summary>
        /// These values are positions in m_sprAryLifeNum, so that array needs at least three
        /// sprites in this order: one life, two lives, then the three-life logo.
        /// </summary>
        private enum ELifeSprite : int
        {
            LIFE_1 = 0,
            LIFE_2,
            YOU_GET_3_LIFE,
        }

        /// <summary>
        /// 定数のコールバック
        /// </summary>
        public delegate void LifeAniEndCallBack();

        /// <summary>変数：背景全体表示画像の座標を抽出に使う</summary>
        [SerializeField]
        private RectTransform m_rtfLifeImage = null;
        /// <summary>変数：残機の画像</summary>
        [SerializeField]
        private Image m_imgLife = null;
        /// <summary>変数：残機の画像ソリューション</summary>
        [SerializeField]
        private Sprite[] m_sprAryLifeNum = null;
        /// <summary>背景黒</summary>
        [SerializeField]
        private GameObject m_goBlackBG = null;
        /// <summary>GameObject：残機表示のUI</summary>
        [SerializeField][Header("Life UI:")]
        private CLifeUI m_LifeUI = null; 

        /// <summary>変数：残機の数</summary>
        private int m_iLife = 0;
        /// <summary>コールバック</summary>
        private LifeAniEndCallBack m_CallBack;
        /// <summary>変数：シーケンスのアニメーションを制御</summary>
        private Sequence m_seqTweener = null;
        /// <summary>
        /// These attributes belong to the start X field below; the logo travels from this X to 0
        /// and then out to its negative, e.g. 1280 → 0 → −1280.
        /// </summary>
        [SerializeField][Header("Get 3 times Ani Setting:")]
        /// <summary>変数：3残機演出開始時のX座標</summary>
        private float m_fBigLogoStartPositionX = 1280f;
        /// <summary>変数：3残機演出移動時間</summary>
        [SerializeField]
        private float m_fBigLogoMoveTime = 0.25f;
        /// <summary>変数：3残機演出表示時間</summary>
        [SerializeField]
        private float m_fBigLogoDisplayTime = 0.5f;

        /// <summary>
        /// These attributes belong to the fade-in time field below; during that time the number
        /// shrinks from scale 15 to 1 while fading in.
        /// </summary>
        [SerializeField][Header("Life Number Setting:")]
        /// <summary>変数：枚数演出移動時間</summary> 
        private float m_fNumberInTime = 0.5f;
        /// <summary>変数：枚数演出表示時間</summary>
        [SerializeField]
        private float m_fNumberDisplayTime = 1f;

        /// <summary>
        /// 処理名：破棄
        /// 処理説明・引数：ゲームオブジェクトの破棄
        /// </summary>
        private void OnDestroy()
        {
            // Killing the sequence keeps its OnComplete, which touches UI objects and the
            // callback, from running after destruction.
            if (null != this.m_seqTweener)
            {
                this.m_seqTweener.Kill();
            }
        }

        /// <summary>
        /// 処理名：残機演出の初期化
        /// 処理説明・引数：残機演出の初期化
        /// </summary>
        public void initPenguinLife()
        {
            // Only the Image component is disabled, so the life sprite stays hidden until one of
            // the animations enables it.
            this.m_imgLife.enabled = false;
        }

        /// <summary>
        /// 処理名：残機獲得演出開始
        /// 処理説明・引数：残機獲得演出開始
        /// </summary>
        public void playLifeAni(int _iPenguinLife, LifeAniEndCallBack _CallBack)
        {
            /// コールバック設定
            this.m_CallBack = _CallBack;
            // The count is stored on every path because doCallBack passes it on to the life UI.
            if (_iPenguinLife == 3)
            {
                /// 3残機時の演出
                this.m_iLife = _iPenguinLife;
                this.playGet3LifeAni();
            }
            else if (3 > _iPenguinLife && 0 < _iPenguinLife)
            {
                /// 獲得残機数の演出
                this.m_iLife = _iPenguinLife;
                if (_iPenguinLife == 2)
                {
                    this.playLifeNumberAni(CLifeAni.ELifeSprite.LIFE_2);
                }
                else if (_iPenguinLife == 1)
                {
                    this.playLifeNumberAni(CLifeAni.ELifeSprite.LIFE_1);
                }
            }
            else
            {
                this.m_iLife = _iPenguinLife;
                // Counts of 0, negative counts and counts above 3 show nothing and finish at once;
                // the life UI then ignores counts outside its sprite array.
                this.doCallBack();
            }
        }

        /// <summary>
        /// 処理名：3残機の演出
        /// 処理説明・引数：3残機を獲得した際の演出
        /// </summary>
        private void playGet3LifeAni()
        {
            /// 元位置を設定
            this.m_rtfLifeImage.anchoredPosition = new Vector2(this.m_fBigLogoStartPositionX, 0f);
            /// 画像を設定
            this.m_imgLife.sprite = this.m_sprAryLifeNum[2];
            // SetNativeSize resizes the image to match the chosen sprite's own size.
            this.m_imgLife.SetNativeSize();
            /// 表示状態をオンにする
            this.m_imgLife.enabled = true;
            /// 背景黑をオンにする
            this.m_goBlackBG.SetActive(true);
            /// 3残機の演出をスタート
            if (null != this.m_seqTweener)
            {
                // An earlier sequence is killed first so it stops moving the same transform.
                this.m_seqTweener.Kill();
            }
            this.m_seqTweener = DOTween.Sequence();
            // With the defaults there is a 1 s wait, a 0.25 s slide in with OutBack overshoot, a
            // 0.5 s hold and a 0.25 s slide out, so the sequence lasts 2 s in total.
            this.m_seqTweener.AppendInterval(1f)
                .Append(this.m_rtfLifeImage.DOLocalMoveX(0f, this.m_fBigLogoMoveTime).SetEase(Ease.OutBack))
                .AppendInterval(this.m_fBigLogoDisplayTime)
                .Append(this.m_rtfLifeImage.DOLocalMoveX(-this.m_fBigLogoStartPositionX, this.m_fBigLogoMoveTime))
                .OnComplete(delegate ()
            {
                /// 表示状態をオフにする
                this.m_imgLife.enabled = false;
                this.m_goBlackBG.SetActive(false);
                this.doCallBack();
            });

        }

        /// <summary>
        /// 処理名：残機枚数の演出
        /// 処理説明・引数：獲得数量的演出
        /// </summary>
        private void playLifeNumberAni(CLifeAni.ELifeSprite _eLife)
        {
            /// 元位置を設定
            this.m_rtfLifeImage.anchoredPosition = new Vector2(0f, 0f);
            /// 画像を設定
            this.m_imgLife.sprite = this.m_sprAryLifeNum[(int)_eLife];
            this.m_imgLife.SetNativeSize();
            /// 透明度と大きさ初期化
            this.m_imgLife.color = new Color(1f, 1f, 1f, 0f);
            /// 表示状態をオンにする
            this.m_imgLife.enabled = true;
            // Scale 15 is the starting size for the shrink tween; alpha was set to 0 above so the
            // number fades in as it shrinks.
            this.m_rtfLifeImage.localScale = new Vector3(15f, 15f, 1f);
            /// 背景黑をオンにする
            this.m_goBlackBG.SetActive(true);
            /// 残機枚数の演出開始
            this.m_seqTweener = DOTween.Sequence();
            // Scale and fade are joined to run together over m_fNumberInTime; with the defaults
            // the number lands after 0.5 s and holds for 1 s, so the step takes 1.5 s.
            this.m_seqTweener.Append(this.m_rtfLifeImage.DOScale(new Vector3(1f, 1f, 1f), this.m_fNumberInTime).SetEase(Ease.OutQuad))
                .Join(this.m_imgLife.DOFade(1f, this.m_fNumberInTime).SetEase(Ease.OutExpo))
                .AppendInterval(this.m_fNumberDisplayTime)
                .OnComplete(delegate ()
            {
                /// 表示状態をオフにする
                this.m_imgLife.enabled = false;
                this.m_goBlackBG.SetActive(false);
                this.doCallBack();
            });

        }

        /// <summary>
        /// 処理名：コールバック
        /// 処理説明・引数：コールバック
        /// </summary>
        private void doCallBack()
        {
            // The UI is updated before the callback so the caller sees the new count already on
            // screen.
            this.m_LifeUI.setLifeUINum(this.m_iLife);
            if(null != this.m_CallBack)
            {
                this.m_CallBack();
            }
        }

        /// <summary>
        /// 処理名：アニメーション休止
        /// 処理説明・引数：アニメーションを休止
        /// </summary>
        public void pauseAnimation()
        {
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
            if (null != this.m_seqTweener)
            {
                // TogglePause flips the paused state, so it resumes the sequence only after a
                // matching pauseAnimation.
                this.m_seqTweener.TogglePause();
            }
        }
    }
}
