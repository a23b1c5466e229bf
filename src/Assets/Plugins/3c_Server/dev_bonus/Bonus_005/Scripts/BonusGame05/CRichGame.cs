/*
 * Drives the board bonus game as a chain of view callbacks. InitialGameData unpacks the packet,
 * builds the map and starts the intro. Each round then runs onStartClick, the wheel spin,
 * walkPlayer, calculateScore, washPoint, zoomOutView and showNextOdds, which re-arms the view's
 * auto countdown. When the step list is exhausted, the wheel spins with zero and showTotalWin ends
 * the game with the packet's final score, not the running one.
 */
using UnityEngine;
using UnityEngine.Events;
using Public;


using DG.Tweening;
using UITools.Coin;

namespace BonusGame05
{
	public class CRichGame : BonusGameInstance
	{
		[SerializeField]
		private CRichView m_GameView;

		private CRichData m_GameData;
		private CRichMapData m_RichMapData;

		private int m_iBetMoney = 1000;
		private int m_iFinalMoney = 1500;
		private int[] m_iAryStep = { 6, 5, 3, 1 };
		private int m_iMapIndex;

		private bool m_bIsMultiply;

		[SerializeField]
		private bool m_bTest;

		public void ResetGame()
		{
			// Kills every DOTween tween, not just this game's, before rebuilding from a locally
			// built test packet.
			DG.Tweening.DOTween.Clear(false);

			// Uses the layout unpackData reads: two leading bytes, bet and final money written
			// high byte first, the map index, then the first two entries of m_iAryStep as steps.
			InitialGameData(new byte[]{  
				19 ,  
				5,
				(byte)(m_iBetMoney >> 24), 
				(byte)((m_iBetMoney >> 16) & 0xff),
				(byte)((m_iBetMoney >> 8) & 0xff),
				(byte)(m_iBetMoney & 0xff),
				(byte)(m_iFinalMoney >> 24), 
				(byte)((m_iFinalMoney >> 16) & 0xff),
				(byte)((m_iFinalMoney >> 8) & 0xff),
				(byte)(m_iFinalMoney & 0xff),
				(byte)m_iMapIndex,
				(byte)m_iAryStep[0] , (byte)m_iAryStep[1]  
			});
		}

		void Start()
		{
			// Lets the scene run on its own with the test packet when the inspector flag is set.
			if (m_bTest)
			{
				InitialGameData(new byte[]{  
					19 ,  
					5,
					(byte)(m_iBetMoney >> 24), 
					(byte)((m_iBetMoney >> 16) & 0xff),
					(byte)((m_iBetMoney >> 8) & 0xff),
					(byte)(m_iBetMoney & 0xff),
					(byte)(m_iFinalMoney >> 24), 
					(byte)((m_iFinalMoney >> 16) & 0xff),
					(byte)((m_iFinalMoney >> 8) & 0xff),
					(byte)(m_iFinalMoney & 0xff),
					(byte)m_iMapIndex,
                    (byte)m_iAryStep[0] , (byte)m_iAryStep[1]  
				});
			}
		}

		public override void SetCanvasCamera(Camera _camGameCamera)
		{
			m_GameView.setCanvas(_camGameCamera);
		}

		public override void InitialGameData(byte[] _btData)
		{
			m_GameData = new CRichData();
			m_RichMapData = new CRichMapData();

			// InitView must run before unpacking and setMapGrid, because it initialises the grid
			// manager and plane that the later calls use.
			m_GameView.InitView
			(
				//點擊
				new UnityAction(onStartClick)
			);

			m_GameData.unpackData(_btData);
			m_RichMapData.createMap(m_GameData.iMapIndex);
			m_GameView.setMapGrid(m_RichMapData.getGridData());

			m_GameView.showStartAni
			(
				//動畫全部結束
				new UnityAction(showNextOdds)
			);
		}

		public void onStartClick()
		{
			int nextSteps = m_GameData.getNextWheelValue();
			// Zero means no steps remain; the wheel still animates before showTotalWin.
			if (nextSteps != 0)
			{
				//轉動轉盤
				m_GameView.showWheelAni
				(
					nextSteps,
					//下一個轉盤的的步數動畫
					new UnityAction(walkPlayer)
				);
			}
			else
			{
				//轉完轉盤動畫
				m_GameView.showWheelAni
				(
					nextSteps,
					//遊戲結束
					new UnityAction(showTotalWin)
				);
			}
		}

		void walkPlayer()
		{
			//顯示下一個行走動畫
			m_GameView.showWalkAni
			(
				m_GameData.iNowPosition,
				//走完飛機動畫
				new UnityAction(calculateScore)
			);
		}

		void calculateScore()
		{
			// iNowPosition was already advanced by getNextWheelValue in onStartClick.
			SGridData curGridData = m_RichMapData.getGridData()[m_GameData.iNowPosition];
			m_GameData.updateScore(curGridData.bIsMultiply, curGridData.iOdds);

			// Stored because washPoint runs later as a callback and must pick the matching wash
			// animation.
			m_bIsMultiply = curGridData.bIsMultiply;

			if (m_bIsMultiply)
			{
				//計算分數動畫
				m_GameView.showStarMultWinAni
				(
					curGridData.iOdds,
					//星星衝撞動畫
					new UnityAction(washPoint)
				);
			}
			else
			{
				//計算分數動畫
				m_GameView.showStarAddWinAni
				(
					curGridData.iOdds, m_GameData.iBet, m_GameData.iNowScore,
					//星星衝撞動畫
					new UnityAction(washPoint)
				);
			}
		}

		void washPoint()
		{
			if (m_bIsMultiply)
			{
				//洗分動畫
				m_GameView.showXWashPointAni
				(
					m_GameData.iNowScore,
					//洗分結束 縮小鏡頭
					new UnityAction(zoomOutView)
				);
			}
			else
			{
				//洗分動畫
				m_GameView.showWashPointAni
				(
					m_GameData.iNowScore,
					//洗分結束 縮小鏡頭
					new UnityAction(zoomOutView)
				);
			}
		}

		void zoomOutView()
		{
			m_GameView.showAllMap
			(
				//全景視野結束
				new UnityAction(showNextOdds)
			);
		}

		void showNextOdds()
		{
			m_GameView.showOddsNum
			(
				//每個顆粒的跳數結束
				new UnityAction(m_GameView.startAutoCount)
			);
		}

		void showTotalWin()
		{
			m_GameView.showTotalWinAni
			(
				m_GameData.getTotalScore(),
				//獎金動畫
				new UnityAction(() => 
				{
					GameOver(m_GameData.getTotalScore(), string.Empty);
				})
			);
		}

	}
}
