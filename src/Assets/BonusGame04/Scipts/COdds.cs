/*
 * Shows a payout made of up to three sprites plus a line sprite on one object. initOdds caches
 * each info image's RectTransform and must run before setOddsInfo, which indexes that cache.
 * setOdds applies the sprites, the line image and the root transform, either at once or after a
 * DOTween delayed call held in m_twTimer, and then runs the optional callback. pauseAnimation and
 * unPauseAnimation act only on that timer, and OnDestroy kills it so the delayed lambda cannot run
 * on a destroyed object.
 */
using Public;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace BonusGame04
{
    /// <summary>
    /// クラス名：配当クラス
    /// クラス説明・引数：配当クラス
    /// </summary>
    public class COdds : MonoBehaviour, Public.IBonusPause
    {
        /// <summary>位置ルール</summary>
        private readonly Vector2[][] m_InfoPositionRule = new Vector2[][]
        {
            new Vector2[] { new Vector2(0f, 0f) }, new Vector2[] { new Vector2(-15f, 0f), new Vector2(15f, 0f) }, new Vector2[] { new Vector2(-30f, 0f), new Vector2(0f, 0f), new Vector2(30f, 0f) }
        };

        /// <summary>RectTransform：配当画像の座標</summary>
        [SerializeField]
        private RectTransform m_rtfOdds = null;
        /// <summary>Image：配当データ</summary>
        [SerializeField]
        private Image[] m_imgAryOddsInfo = null;

        /// <summary>線画像</summary>
        [SerializeField]
        private Image m_imgOddsLine = null;

        /// <summary>RectTransform：配当データの座標</summary>
        private RectTransform[] m_rtfAryOddsInfo = null;
        /// <summary>値：配当データのサイズ</summary>
        private int m_iAryOddsInfoLength = 0;
        /// <summary>Dotween：遅延機能</summary>
        private Tween m_twTimer = null;

        /// <summary>
        /// 処理名：図柄の破棄
        /// 処理説明・引数：遅延コールを破棄する
        /// </summary>
        private void OnDestroy()
        {
            // Only the most recent delayed call is held here, because each delayed setOdds
            // overwrites m_twTimer.
            if(null != this.m_twTimer)
            {
                this.m_twTimer.Kill();
            }
        }

        /// <summary>
        /// 処理名：配当の初期化
        /// 処理説明・引数：配当の初期化
        /// </summary>
        public void initOdds()
		{
            // The length is cached once, so replacing the image array later needs another initOdds
            // call. Until then the length stays 0 and setOddsInfo skips any non-empty sprite list.
            this.m_iAryOddsInfoLength = this.m_imgAryOddsInfo.Length;
            this.m_rtfAryOddsInfo = new RectTransform[this.m_iAryOddsInfoLength];
            for(int i = 0;i< this.m_iAryOddsInfoLength;i++)
            {
                this.m_rtfAryOddsInfo[i] = this.m_imgAryOddsInfo[i].rectTransform;
            }
        }

        /// <summary>
        /// 処理名：配当設定
        /// 処理説明・引数：配当セットする
        /// </summary>
        public void setOdds(Sprite[] _sprOdds, Sprite _sprLine, Vector3 _v3Position, Vector3 _v3Rotation, Vector3 _v3Scale, float _fDelay = 0f, UnityEngine.Events.UnityAction _uaCallback = null)
        {
            // With a zero or negative delay the same steps run synchronously, so the callback
            // fires before setOdds returns.
            if(_fDelay > 0f)
            {
                // The lambda captures this call's arguments, so those are the values applied when
                // the delay ends.
                this.m_twTimer = DOVirtual.DelayedCall(_fDelay, delegate ()
                {
                    this.setOddsInfo(_sprOdds);
                    this.updateOddsTransform(_v3Position, _v3Rotation, _v3Scale);
                    this.m_imgOddsLine.sprite = _sprLine;
                    if (null != _uaCallback)
                    {
                        _uaCallback();
                    }
                });
                
            }
            else
            {
                this.setOddsInfo(_sprOdds);
                this.updateOddsTransform(_v3Position, _v3Rotation, _v3Scale);
                this.m_imgOddsLine.sprite = _sprLine;
                if (null != _uaCallback)
                {
                    _uaCallback();
                }
            }
        }

		/// <summary>
		/// 処理名：配当位置変更
		/// 処理説明・引数：配当位置変更
		/// </summary>
		/// <param name="_v3Position">_v3Position.</param>
		/// <param name="_v3Rotation">_v3Rotation.</param>
		/// <param name="_v3Scale">_v3Scale.</param>
		public void updateOddsTransform(Vector3 _v3Position, Vector3 _v3Rotation, Vector3 _v3Scale)
		{
			// Local values of the root rect are set, so the position is relative to its parent
			// transform.
			this.m_rtfOdds.localPosition = _v3Position;
			this.m_rtfOdds.localEulerAngles = _v3Rotation;
			this.m_rtfOdds.localScale = _v3Scale;
		}

		/// <summary>
		/// 処理名：配当の中身を変更
		/// 処理説明・引数：配当の中身を変更
		/// </summary>
		/// <param name="_sprOdds">_spr odds.</param>
        public void setOddsInfo(Sprite[] _sprOdds)
        {
            int _iViewLength = _sprOdds.Length;
            // The sprite count must fit both the available images and the three-row rule table;
            // otherwise the call changes nothing.
            if(_iViewLength <= this.m_iAryOddsInfoLength)
            {
                if(_iViewLength <= this.m_InfoPositionRule.Length)
                {
                    for(int i = 0; i< this.m_iAryOddsInfoLength;i++)
                    {
                        // Slots beyond the rule row keep their previous position; for example,
                        // with two sprites and three images, slot 2 is not moved and is disabled
                        // below.
                        if(i < this.m_InfoPositionRule[_iViewLength - 1].Length)
                        {
                            /// 位置設定
                            this.m_rtfAryOddsInfo[i].anchoredPosition = this.m_InfoPositionRule[_iViewLength - 1][i];
                        }
                        if(i < _iViewLength)
                        {
                            /// 画像を設定
                            this.m_imgAryOddsInfo[i].sprite = _sprOdds[i];
                            // Resizes each image to its sprite, so sprites of different sizes keep
                            // their pixel size.
                            this.m_imgAryOddsInfo[i].SetNativeSize();
                        }
                        /// View状態の設定
                        this.m_imgAryOddsInfo[i].enabled = (i < _iViewLength);
                    }
                }
            }
        }

        /// <summary>
        /// 処理名：アニメーションを一時停止
        /// 処理説明・引数：アニメーションを一時停止
        /// </summary>
        public void pauseAnimation()
        {
            if(null != this.m_twTimer)
            {
                this.m_twTimer.Pause();
            }
        }

        /// <summary>
        /// 処理名：アニメーションを休止を解除
        /// 処理説明・引数：アニメーションを休止を解除
        /// </summary>
        public void unPauseAnimation()
        {
            if (null != this.m_twTimer)
            {
                // TogglePause flips the paused state, so this resumes the timer when
                // pauseAnimation paused it earlier.
                this.m_twTimer.TogglePause();
            }
        }
    }
}
