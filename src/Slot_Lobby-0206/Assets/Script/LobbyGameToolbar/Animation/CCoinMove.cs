/*
 * Animates one coin in two phases. First an emission scales it up from zero and flies it from its
 * start toward start plus the mid offset. Then it either moves automatically toward the local
 * origin or drops out when showCoinOut is called. A controller supplies positions, curves, timings
 * and callbacks through the setters, calls showCoinEmission, and must call updateCoin every frame
 * to step the tweens, sprite frames and alpha fade. X and Y run as separate tweens, and only the Y
 * callback writes both stored coordinates to the RectTransform.
 */
using UnityEngine;
using UnityEngine.Events;
using AcTween;
namespace Lobby {
	public class CCoinMove : MonoBehaviour {
		[SerializeField] private RectTransform m_rtfCoin;
		[SerializeField] private CSpriteAni m_2DSpriteCoin;	
		private AnimationCurve m_aniCurvePathX;
		private AnimationCurve m_aniCurvePathY;
		private AnimationCurve m_aniCurveEmissionPathX;
		private AnimationCurve m_aniCurveEmissionPathY;
		private AnimationCurve m_aniCurveShowScale;
		private Vector2 m_v2StartPosition = new Vector2();	//  位置
		private Vector2 m_v2MidPosition = new Vector2();	
		private float m_fShowDelayTime;		//  出現金幣最後的動畫
		private float m_fShowCoinTime;		

		private float m_fMoveDelayTime;		//  往左移動動畫
		private float m_fMoveCoinTime;		
		/// <summary>
		/// These three tweens (position X, position Y and scale) are reconfigured and reused on
		/// every play rather than recreated.
		/// </summary>
		private CAcTweenCore m_acTwCoinMoveX = new CAcTweenCore(1f, 0f, 1f);
		private CAcTweenCore m_acTwCoinMoveY = new CAcTweenCore(1f, 0f, 1f);
		private CAcTweenCore m_acTwCoinSpecial = new CAcTweenCore (1f, 0f, 1f);
		/// <summary>
		/// Handed back unchanged to both callbacks, and set to null after the end callback runs.
		/// </summary>
		private CCoinMission m_coinMission = new CCoinMission ();

		private int m_iCoinSpriteNum;

		/// <summary>
		/// When true, the end of the emission chains straight into showCoinMove. When false, the
		/// coin waits at the emission end point for showCoinMove or showCoinOut.
		/// </summary>
		private bool m_bAutoMove = true;	//  會不會自動轉到左側
		private float m_fNowAlpha = 1f; //  alpha值

		private float m_fCoinPosX;
		private float m_fCoinPosY;
		private float m_fTargetAlpha;
		/// <summary>
		/// True while no fade is pending. setCoinFade clears it and updateCoinAlpha sets it again
		/// once the target is reached.
		/// </summary>
		private bool m_bAlphaSet = true;

		//  金幣移動外部callback
		UnityAction<CCoinMission> m_endEmissionCallback;
		UnityAction<CCoinMission> m_endCallback;
		private bool m_bIsPlaying;
		public bool bIsPlaying{ get{ return m_bIsPlaying; }}

		public void init() {
			m_2DSpriteCoin.initCoin();
		}

		public void setCoinSprites(Sprite[] _sprAryCoinAni) {
			m_2DSpriteCoin.initSpritesAni(_sprAryCoinAni);
			if (_sprAryCoinAni != null) {
				m_iCoinSpriteNum = _sprAryCoinAni.Length;
			}
		}

		public void setCoinAlpha(float _fAlpha) {
			m_fNowAlpha = _fAlpha;
			m_2DSpriteCoin.setAlpha(m_fNowAlpha);
		}

		//  logo動畫使用
		public void setCoinFade(float _fAlpha) {
			m_fTargetAlpha = _fAlpha;
			m_bAlphaSet = false;
		}

		/// <summary>
		/// Steps alpha by 0.1 per call and snaps to the exact target on the step that reaches or
		/// passes it, so 0.35 toward 1 goes 0.45, 0.55 and so on. FX turns on only when the target
		/// is at least 1, and turns off only when fading down to a target below 1.
		/// </summary>
		private void updateCoinAlpha() {
			if (!m_bAlphaSet) {
				if (m_fNowAlpha < m_fTargetAlpha) {
					m_fNowAlpha += 0.1f;
					m_2DSpriteCoin.setAlpha (m_fNowAlpha);
					if (m_fNowAlpha >= m_fTargetAlpha) {
						m_2DSpriteCoin.setAlpha (m_fTargetAlpha);
						if (m_fTargetAlpha >= 1f) {
							m_2DSpriteCoin.setFX (true);
						} 
						m_bAlphaSet = true;
					}
				} else if (m_fNowAlpha > m_fTargetAlpha) {
					m_fNowAlpha -= 0.1f;
					m_2DSpriteCoin.setAlpha (m_fNowAlpha);
					if (m_fNowAlpha <= m_fTargetAlpha) {
						m_2DSpriteCoin.setAlpha (m_fTargetAlpha);
						if (m_fTargetAlpha < 1f) {
							m_2DSpriteCoin.setFX (false);
						} 
						m_bAlphaSet = true;
					}
				}
			}
		}

		//  coin控制器傳入 起始點座標
		public void setStartPosition(Vector2 _v2StartPosition, Rect _rectStartRange = new Rect()) {
			// The default Rect is all zeros, so both Random.Range calls return 0 and there is no
			// jitter. A range with x from -50 to 50 shifts the start by up to 50 either way.
			m_v2StartPosition = _v2StartPosition + new Vector2 (Random.Range (_rectStartRange.xMin, _rectStartRange.xMax), Random.Range (_rectStartRange.yMin, _rectStartRange.yMax));
			m_rtfCoin.localPosition = m_v2StartPosition;
		}

		//  coin控制器傳入 中點座標
		public void setMidPosition(Vector2 _v2MidPosition) {
			// An offset relative to the start, not an absolute point. showCoinEmission adds it to
			// the start position.
			m_v2MidPosition = _v2MidPosition;
		}

		//  coin控制器傳入 彈出大小的 animation curve
		public void setCoinShowScaleCurve(AnimationCurve _aniCurveScale) {
			m_aniCurveShowScale = _aniCurveScale;
		}

		//  coin控制器傳入 噴出軌跡 animation curve
		public void setEmissionPath (AnimationCurve _aniCurveEmissionPathX, AnimationCurve _aniCurveEmissionPathY) {
			m_aniCurveEmissionPathX = _aniCurveEmissionPathX;
			m_aniCurveEmissionPathY = _aniCurveEmissionPathY;
		}

		//  coin控制器傳入 移到左側軌跡 animation curve
		public void setMovePath(AnimationCurve _aniCurvePathX, AnimationCurve _aniCurvePathY) {
			m_aniCurvePathX = _aniCurvePathX;
			m_aniCurvePathY = _aniCurvePathY;
		}


		/// <summary>
		/// Sets the coin animation times.
		/// </summary>
		/// <param name = "_fDelayTime">噴出前delay時間</param>
		/// <param name = "_fShowCoinTime">噴出並顯示的時間</param>
		/// <param name = "_fMoveDelay">準備要前往並消失的delay時間</param>
		/// <param name = "_fMoveCoinTime">前往並消失的時間</param>

		//  coin控制器傳入 動畫時間
		public void setCoinMoveTime(float _fDelayTime, float _fShowCoinTime, float _fMoveDelay, float _fMoveCoinTime) {
			m_fShowDelayTime = _fDelayTime;
			m_fShowCoinTime = _fShowCoinTime;
			m_fMoveDelayTime = _fMoveDelay;
			m_fMoveCoinTime = _fMoveCoinTime;
		}

		//  coin控制器傳入 重設停止動畫
		public void stopCoinAni() {
			m_acTwCoinSpecial.stopTween ();
			m_acTwCoinMoveX.stopTween ();
			m_acTwCoinMoveY.stopTween ();
			m_2DSpriteCoin.stopSpriteAni ();
			// Zero scale hides the coin without deactivating its GameObject.
			m_rtfCoin.localScale = Vector3.zero;
		}

		public void setCallback(UnityAction<CCoinMission> _endEmissionCallback, UnityAction<CCoinMission> _endCallback) {
			m_endCallback = _endCallback;
			m_endEmissionCallback = _endEmissionCallback;
		}

		//  coin控制器傳入 噴出動畫
		public void showCoinEmission (CCoinMission _coinMission, bool _bAutoMove = true) {
			m_bAutoMove = _bAutoMove;
			m_bIsPlaying = true;
			m_coinMission = _coinMission;
			//  初始化
			m_rtfCoin.localPosition = m_v2StartPosition;
			m_rtfCoin.localScale = Vector3.zero;
			// For example, a start of (100, 50) and a mid of (0, 80) give an emission end point of
			// (100, 130).
			Vector2 v2Reverse = m_v2StartPosition + m_v2MidPosition;	//  噴出時偏移到的中間值 ex.往上偏、往下偏
			//讓Scale curve移動
			m_acTwCoinSpecial.setDelay (m_fShowDelayTime).setTargetValue(1f, 0f).setAnimationCurve (m_aniCurveShowScale).setDurationTime (m_fShowCoinTime).setUpdateCallBack (updateCoinScale).setAniEndCallBack(null);
			//讓Move Curve移動，開始前先delay m_fShowDelayTime，噴出動畫執行時間m_fShowCoinTime
			m_acTwCoinMoveX.setDelay (m_fShowDelayTime).setTargetValue(v2Reverse.x, m_v2StartPosition.x).setDurationTime (m_fShowCoinTime).setAnimationCurve(m_aniCurveEmissionPathX).setUpdateCallBack(updateCoinPosX);
			// Only the Y tween carries the end callback, so onShowCoinEnd runs once. X shares its
			// delay and duration, so both axes finish together.
			m_acTwCoinMoveY.setDelay (m_fShowDelayTime).setTargetValue(v2Reverse.y, m_v2StartPosition.y).setDurationTime (m_fShowCoinTime).setAnimationCurve(m_aniCurveEmissionPathY).setUpdateCallBack(updateCoinPosY).setAniEndCallBack(onShowCoinEnd);	//  xy scale完成callback onShowCoinEnd, 緩移動
			//開始tween動畫
			m_acTwCoinSpecial.playTween(true);
			m_acTwCoinMoveX.playTween(!m_bAutoMove);
			m_acTwCoinMoveY.playTween(!m_bAutoMove);
			//金幣裡面play一個2D SpriteAni，亂數起始sprite
			m_2DSpriteCoin.playSpriteAni(true, Random.Range(0, m_iCoinSpriteNum), 0);
		}

		//  coinScale callback
		private void updateCoinScale(float _fScale) {
			m_rtfCoin.localScale = new Vector3 (_fScale, _fScale, _fScale);
		}

		//  CoinMoveY callback 會在updatetween "不停呼叫"
		private void updateCoinPosY(float _fPosY) {
			m_fCoinPosY = _fPosY;
			updateCoinPos();
		}

		//  CoinMoveX callback
		private void updateCoinPosX(float _fPosX) {
			m_fCoinPosX = _fPosX;
		}

		//  updateCoinPos
		private void updateCoinPos() {
			m_rtfCoin.localPosition = new Vector3 (m_fCoinPosX, m_fCoinPosY, m_rtfCoin.localPosition.z);	//  x與y都有在callback set位置
		}

		//  onShowCoinEnd
		private void onShowCoinEnd() {
			// The emission callback always runs before any automatic move starts.
			if (m_endEmissionCallback != null) {
				m_endEmissionCallback (m_coinMission);
			}
			if (m_bAutoMove) {	//  初始化為true
				showCoinMove ();	//  移動座標到左下角
			}
		}

		/// <summary>
		/// 金幣落出動畫
		/// </summary>
		/// <param name="_fDelay">delay時間</param>
		/// <param name="_fShowTime">演出總時間</param>
		/// <param name="_aniCveOut">移動時的animation curve</param>
		public void showCoinOut(float _fDelay, float _fShowTime, AnimationCurve _aniCveOut) {
			//停止左邊移動Tween
			m_acTwCoinMoveX.stopTween ();
			m_acTwCoinMoveY.stopTween ();
			m_acTwCoinSpecial.stopTween ();
			// The Y of the emission end point (start plus mid). The drop tween starts from there,
			// while X keeps its current value.
			float v2Reverse = m_v2StartPosition.y + m_v2MidPosition.y;
			m_acTwCoinMoveY.setDelay (_fDelay).setTargetValue(-700, v2Reverse).setAnimationCurve(_aniCveOut).setDurationTime (_fShowTime).setUpdateCallBack(updateCoinOut).setAniEndCallBack(onCoinOut);
			m_acTwCoinMoveY.playTween(true);
		}

		private void updateCoinOut(float _fCoinOutValue) {
			m_fCoinPosY = _fCoinOutValue;
			m_rtfCoin.localPosition = new Vector3 (m_rtfCoin.localPosition.x, m_fCoinPosY, m_rtfCoin.localPosition.z);
		}

		private void onCoinOut() {
			m_2DSpriteCoin.stopSpriteAni ();
			// Returns the coin to the local origin after the drop, ready for the next play.
			m_rtfCoin.localPosition = new Vector3 (0, 0, m_rtfCoin.localPosition.z);
			if (m_endCallback != null) {
				m_endCallback (m_coinMission);
				// The mission is cleared only when an end callback is set.
				m_coinMission = null;
			}
			m_bIsPlaying = false;
		}

		//  移動到左下方
		public void showCoinMove() {
			m_acTwCoinMoveX.stopTween ();
			m_acTwCoinMoveY.stopTween ();
			m_acTwCoinSpecial.stopTween ();

			Vector2 v2Reverse = m_v2StartPosition + m_v2MidPosition;
			// Both axes go from the emission end point toward 0 with the same delay and duration,
			// and the Y tween carries the end callback.
			m_acTwCoinMoveX.setDelay (m_fMoveDelayTime).setTargetValue(0f, v2Reverse.x).setDurationTime (m_fMoveCoinTime).setAnimationCurve (m_aniCurvePathX).setUpdateCallBack(updateCoinPosX);
			m_acTwCoinMoveY.setDelay (m_fMoveDelayTime).setTargetValue(0f, v2Reverse.y).setDurationTime (m_fMoveCoinTime).setAnimationCurve (m_aniCurvePathY).setUpdateCallBack(updateCoinPosY).setAniEndCallBack(onEndEffectEnd);
			m_acTwCoinMoveX.playTween(true);
			m_acTwCoinMoveY.playTween(true);

		}

		/// <summary>
		/// Unlike onCoinOut, position is not reset here, because the move tween already targets the
		/// origin.
		/// </summary>
		private void onEndEffectEnd() {
			m_2DSpriteCoin.stopSpriteAni();

			if (m_endCallback != null) {
				m_endCallback (m_coinMission);
				m_coinMission = null;
			}
			m_bIsPlaying = false;
		}

		/// <summary>
		/// All animation state advances only through this method, so a coin that stops being
		/// updated freezes mid-flight.
		/// </summary>
		public void updateCoin() {
			m_acTwCoinSpecial.UpdateTween(true);
			m_acTwCoinMoveX.UpdateTween(true);
			m_acTwCoinMoveY.UpdateTween(true);

			m_2DSpriteCoin.UpdateSprite();

			updateCoinAlpha();
		}

	}
}
