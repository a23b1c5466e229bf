/*
 * Drives one slot round on screen. Initial builds the bar machine and decor under this view and
 * wires together the bar's finish event, the play units, the animation manager and the rate
 * display. A round runs StartRun and SetResult; the bar's finish then calls OnBarStop, which
 * applies the final icons and line rates and raises m_BarStopCallBack. PlayWinAni ends in
 * m_WinAniCallBack, and SettleScore shows a win effect before scheduling startWashPoint. Initial
 * must run first, and SetWinEffect and SetBigWin must run before SettleScore.
 */
using UnityEngine;
using UnityEngine.UI;
using UTimer_Test;
using Public;
namespace GameService009
{
	public class GameSerivice09View : MonoBehaviour, I_MVC.IView<GameData.ResultData,GameData.AllWinData>
	{
		public delegate void CallBonusEvent();
		private VAniMgr m_AniMgr = new VAniMgr();
		#region EVENT
		public event I_MVC.BarStopCallBack m_BarStopCallBack;
		public event I_MVC.WinAniCallBack m_WinAniCallBack;
		#endregion
		#region SerializeField ////////////////////////////////////////////////////////////////
		[SerializeField]
		private float m_fEndDelay = 0.5f;
		#endregion
		#region unity與其他變數
		private CGameControlMgr m_ControllerMgr;
		private IComboWinEffect m_WinEffect;
		private CGameControlBigWin m_BigWin;
		private DelayTimer m_timerFake;						//延遲執行的timer (fake)
		[SerializeField]
		private CBarMachine m_Bar;
		
		public CallBonusEvent m_CallBonus;
		private GameData.ResultData m_ResulitData;
		
		[SerializeField]
		private GameObject m_pEffect;
		[SerializeField]
		private GameObject m_pArrow;
		[SerializeField]
		private GameObject m_pSpriteGroup;
		[SerializeField]
		private SoundMgr m_SoundMgr;
		[SerializeField]
		private GameObject m_pBgCreater;
		[SerializeField]
		private GameObject m_pBarMachine;
		#endregion
		#region initial
		public void Initial(CGameControlMgr _ControllerMgr)
		{			
			this.m_ControllerMgr = _ControllerMgr;

			//讀取固定表演背景
			if (null != m_pBgCreater)
				Instantiate(m_pBgCreater, this.transform);

			// Without this prefab, m_Bar keeps its inspector value and Initial uses it unchanged.
			if (null != m_pBarMachine)
			{
				GameObject obj = Instantiate(m_pBarMachine, this.transform.Find("Bar")) as GameObject;
				m_Bar = obj.GetComponent<CBarMachine>();
			}
				
		
			GameObject goArrow = Instantiate (m_pArrow, this.transform) as GameObject;
			Transform tArrow = goArrow.transform;
			tArrow.localPosition = new Vector3 (0, 0, 0);
			tArrow.localScale = new Vector3 (1, 1, 1);

			if (null != m_pEffect)
			{
				goArrow = Instantiate (m_pEffect) as GameObject;
				Transform tEffect = goArrow.transform;
				tEffect.SetParent (this.transform);
				tEffect.localPosition = new Vector3 (0, 0, 0);
				tEffect.localScale = new Vector3 (1, 1, 1);
			}

			if (null != m_pSpriteGroup)
			{
				GameObject go = Instantiate (m_pSpriteGroup, this.transform) as GameObject;
			}

		
			// CreatePlayUnit must come before the animation manager and VRateAni setup, because
			// both take the m_AryPlayUnit array built there.
			m_Bar.m_funFinish += OnBarStop;
			m_Bar.SetBarPos ();
			//設定音效管理
			m_Bar.CreatePlayUnit ();
			m_Bar.SetSoundMgr (m_SoundMgr);
			//設定動畫管理
			m_AniMgr.Initial(m_Bar.m_AryPlayUnit,m_SoundMgr);
			VRateAni.GetInstance.Initial (m_Bar.m_AryPlayUnit);
			m_AniMgr.m_AddScore += AddScore;
			m_AniMgr.m_BonusCallBack += CallBonus;

			//計時器
			m_timerFake = this.gameObject.AddComponent(typeof(DelayTimer)) as DelayTimer;
		}
			
		public void OnEnterGame()
		{
			m_SoundMgr.PlayBGMusic ();
		}

		public void InitBarData (int[] _Data)
		{
			m_Bar.ResetAssign (_Data);
		}

		void Update()
		{
			// Play units advance their animation and icon-change timers only through this
			// per-frame tick. The guards cover frames before CreatePlayUnit has built the array.
			if (null != m_Bar) 
			{
				if (m_Bar.m_AryPlayUnit != null && m_Bar.m_AryPlayUnit.Length > 0)
				{
					for (int i = 0; i < m_Bar.m_AryPlayUnit.Length; i++) 
					{
						if (null != m_Bar.m_AryPlayUnit [i]) 
						{
							m_Bar.m_AryPlayUnit [i].UpdateTick ();
						}
					}
				}
			}
		}
		#endregion /* initial >>> */
		#region 拉霸動作相關 //////////////////////////////////////////////////////////////////////////////////////////////////////////
		//拉霸開始
		public void StartRun()
		{
			m_Bar.StartRun ();
			m_SoundMgr.PlayRollMusic(true,0);
		}
		//設定結果
		public void SetResult(GameData.ResultData ResultData)
		{
			m_ResulitData = ResultData;
			// Only the first icon array drives the spin; the last one is applied in OnBarStop.
			m_Bar.SetResult (ResultData.m_listAryiIconData[0]);
		}
		//中獎元素動畫
		public void PlayWinAni(GameData.AllWinData _AllWinData)
		{
			if (_AllWinData == null ) 
			{				
				OnWinAniOver ();
				return;
			}
			m_AniMgr.PlayAni(_AllWinData,OnWinAniOver);
		}
		//婓赫技返回
		public void BonusBack(int _iBonusMoney)
		{
			m_SoundMgr.PlayBGMusic();
			m_ControllerMgr.setTotalWin(_iBonusMoney);
			m_AniMgr.BonusBack ();
		}
		//結束動畫
		public void SettleScore(int _iWinScore)
		{
			// The threshold is 30 times the bet: with a bet of 10, a win of 300 shows the big win
			// and 299 shows the plain win effect. Both paths end in RunBigWinOver.
			if(m_ControllerMgr.iWinMoney >= m_ControllerMgr._iBetMoney * 30)
			{
				m_BigWin.showBigWinMoney(m_ControllerMgr.iWinMoney,m_ControllerMgr._iBetMoney, RunBigWinOver);
				m_ControllerMgr.readyShareMessage();
			}
			else
			{
				m_WinEffect.showYouWin(m_ControllerMgr.iWinMoney,RunBigWinOver);
			}
		}
		#endregion
		#region
		private void RunBigWinOver()
		{
			// Waits m_fEndDelay seconds before calling the controller's startWashPoint.
			m_timerFake.DelayTimeToDo(m_fEndDelay, m_ControllerMgr.startWashPoint);
		}
		#endregion
		#region call back /////////////////////////////////////////////////////////////////////////////////////////////////////
		//拉霸結果回傳
		void OnBarStop()
		{
			m_Bar.Onstop ();
			m_SoundMgr.PlayRollMusic(false,0);
			m_Bar.ResetAssign (m_ResulitData.m_listAryiIconData [m_ResulitData.m_listAryiIconData.Count - 1]);
			int[] _iAryLineHead = GameRule.Instance.m_LineHead;
			for (var i=0;i< _iAryLineHead.Length;i++)
			{
				// Entry i of the first rate array goes to the play unit at line head i.
				m_Bar.m_AryPlayUnit [_iAryLineHead [i]].SetRate (m_ResulitData.m_listAryiRateData[0][i]);
			}
			VRateAni.GetInstance.ShowRate ();
			// Invoked without a null check, so a subscriber must be attached before any spin
			// finishes.
			m_BarStopCallBack ();
		
		}
		#region 婓赫動畫
		private void CallBonus()
		{
			m_SoundMgr.DestroyBGMusic ();
			if (null != m_CallBonus) 
				m_CallBonus ();
		}
		#endregion

		#region 計分
		//加分
		void AddScore(int _iScore, int _iRound)
		{
			m_SoundMgr.PlaySound (5, false, 0.7f);
			// Adds the score to the controller total, then tells the manager the add has ended.
			m_ControllerMgr.setTotalWin (_iScore);
			m_AniMgr.OnAddScoreEnd();
		}

		#endregion
		#region 中獎動畫
		void OnWinAniOver()
		{
			VRateAni.GetInstance.FateRate ();
			m_WinAniCallBack ();
		}
		#endregion
		#endregion
		#region 結算
		//設定特效
		public void SetWinEffect (GameObject _go)
		{
			Transform tEffect = _go.transform;
			tEffect.SetParent (this.transform);
			tEffect.localScale = new Vector3 (1, 1, 1);
			tEffect.localPosition = new Vector3 (0, 0, 0);
			IComboWinEffect CWinEffect = _go.GetComponent(typeof(IComboWinEffect)) as IComboWinEffect;	
			m_WinEffect = CWinEffect;
		}
		//設定大獎特效
		public void SetBigWin (GameObject _go)
		{
			Transform tBigWin = _go.transform;
			// Parented two levels above this view, unlike SetWinEffect, which parents to the view
			// itself.
			tBigWin.SetParent (this.transform.parent.parent);
			tBigWin.localScale = new Vector3 (1, 1, 1);
			tBigWin.localPosition = new Vector3 (0, 0, 0);
			CGameControlBigWin CBigWin = _go.GetComponent(typeof(CGameControlBigWin)) as CGameControlBigWin;	
			m_BigWin = CBigWin;
		}

		#endregion
	}
}
