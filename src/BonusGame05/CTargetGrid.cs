/*
 * Shows one target tile on the bonus board. setGridInfo picks the tile's icon, plus a background
 * and label for its star value. The tile then pops in, pops out or plays a reward sequence, each
 * done by tweening the scale of m_rtfGrid. Every tween is stored in the single field m_twGridAni,
 * and each one starts by killing the tween already running, so only one scale animation runs at a
 * time. Show and hide report back by passing this tile to the stored callback, while the reward
 * path uses a separate parameterless callback.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace BonusGame05
{
	public class CTargetGrid : MonoBehaviour , Public.IBonusPause
	{
	
		[SerializeField] RectTransform m_rtfGrid;
		[SerializeField] Image m_imgBG;
		[SerializeField] Sprite[] m_sprAryBG;
		[SerializeField] UITools.UIModifiedCharGenerator m_uiMCGGridValue;

		[SerializeField] Sprite[] m_sprAryIcon;
		[SerializeField] Image m_imgIcon;

		[SerializeField] float m_fMaxScale = 2.0f/3.0f;
		[SerializeField] float m_fScaleTime = 0.5f;

		[SerializeField] CAniWithCallback m_aniRewardFX;
		[SerializeField] AnimationCurve m_aniCurveReward = new AnimationCurve();

		/// <summary>
		/// Set only when the show tween completes; hideGrid reads it to skip the scale-out and
		/// report at once.
		/// </summary>
		private bool m_bGridShowed = false;
		private Tween m_twGridAni;
		private TweenCallback<CTargetGrid> m_gridAniEndCallback;
		private TweenCallback m_gridRewardAniEndCallback;

		public void initGrid()
		{
			// Zero scale keeps the tile invisible until showGrid grows it.
			m_rtfGrid.localScale = Vector3.zero;   
			m_rtfGrid.anchoredPosition = Vector2.zero;

		}

		public void setGridInfo(int _iGridIndex , EStarType _eStarValueType , int _iStarValue)
		{
			if(0 <= _iGridIndex)
			{
				if(m_sprAryIcon.Length > _iGridIndex)
				{
					m_imgIcon.sprite = m_sprAryIcon[_iGridIndex];
					m_imgIcon.SetNativeSize();
				}

			}
		

			// Only single-digit values 0 to 9 change the background and text; any other value
			// leaves the previous look in place. The star type indexes m_sprAryBG directly by its
			// enum value.
			if(0 <= _iStarValue && 10 > _iStarValue)
			{
				string strValue = _iStarValue.ToString();
				m_imgBG.sprite = m_sprAryBG[(int)_eStarValueType];

				// E.g. STAR with value 3 shows "S+3"; any other type with value 3 shows "SX3".
				if(EStarType.STAR == _eStarValueType)
				{
					strValue = "S+"+strValue;
				}
				else
				{
					strValue = "SX"+strValue;
				}
	
				m_uiMCGGridValue.ShowWords(strValue);
			}

		}

		public void setGridPosition(Vector2 _v2TargetPosition)
		{
			m_rtfGrid.anchoredPosition = _v2TargetPosition;
		}

		public void showGrid(TweenCallback<CTargetGrid> _gridAniEndCallback)
		{
			m_gridAniEndCallback = _gridAniEndCallback;
			resetAni();
			// Waits 0.1 s, then overshoots slightly into m_fMaxScale, which is two thirds by
			// default.
			m_twGridAni = m_rtfGrid.DOScale(m_fMaxScale , m_fScaleTime).SetDelay(0.1f).SetEase(Ease.OutBack).OnComplete(()=>{
				m_bGridShowed = true;
				onAnimationEnd();
			});
		}

		public void hideGrid(TweenCallback<CTargetGrid> _gridAniEndCallback)
		{
			m_gridAniEndCallback = _gridAniEndCallback;
			if(m_bGridShowed)
			{
				m_bGridShowed = false;
				resetAni();
				m_twGridAni = m_rtfGrid.DOScale(0 , m_fScaleTime ).SetEase(Ease.OutQuad).OnComplete(onAnimationEnd);

			}
			else
			{
				// Hiding a tile that never finished showing still fires the callback right away,
				// so callers can wait on every tile the same way.
				onAnimationEnd();
			}
			
		}

		void onAnimationEnd()
		{
			if(null != m_gridAniEndCallback)
			{
				m_gridAniEndCallback(this);
			}
		}

		public void showReward(TweenCallback _gridAniEndCallback)
		{
			m_gridRewardAniEndCallback = _gridAniEndCallback;
			resetAni();
			// Three chained stages: grow to full scale along m_aniCurveReward, play the "CircleFX"
			// effect, then shrink to zero and fire the reward callback.
			m_twGridAni = m_rtfGrid.DOScale(1 , m_fScaleTime ).SetEase(m_aniCurveReward).OnComplete(showRewardFX);
		}

		void showRewardFX()
		{
			m_aniRewardFX.play("CircleFX" , showGridOut);
		}

		void showGridOut()
		{
			m_twGridAni = m_rtfGrid.DOScale(0 , m_fScaleTime ).SetEase(Ease.InBack).OnComplete(onGridRewardAniEnd);
		}

		void onGridRewardAniEnd()
		{
			if(null != m_gridRewardAniEndCallback)
			{
				m_gridRewardAniEndCallback();
			}
		}

		void resetAni()
		{
			if(null != m_twGridAni)
			{
				if(m_twGridAni.IsActive())
				{
					// Killing without completing skips OnComplete, so an interrupted tween fires
					// no callback.
					m_twGridAni.Kill(false);
				}
			}
		}

		void OnDestroy()
		{
			if(null != m_twGridAni)
			{
				m_twGridAni.Kill(false);
			}
		}

		public void pauseAnimation()
		{
			if ( null != m_twGridAni )
			{
				Tween TWGridPause = m_twGridAni.Pause();
			}
		}

		public void unPauseAnimation()
		{
			if ( null != m_twGridAni )
			{
				m_twGridAni.TogglePause();
			}
		}
	}
}
