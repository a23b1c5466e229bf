using UnityEngine;
using UITools;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

namespace GameService013
{
	public class ScratchView : MonoBehaviour
	{
		[SerializeField]
		private ScratchCardLayout m_ScratchCardLayout;

		[SerializeField]
		private ScrachNumManager m_ScrachNumManager;

		[SerializeField]
		private LinesManager m_LinesManager;

		private static ScratchView m_Instance = null;
		public static ScratchView _Instance { get { return m_Instance; } }


		[SerializeField]
		private Transform m_tfStampParent = null;

		[SerializeField]
		private Transform m_tfWinAnimationParent = null;

		[SerializeField]
		private Transform m_tfTicketRotationParent = null;

		[SerializeField]
		private Transform m_tfFingerPointerParent = null;

		[SerializeField]
		private GameObject m_prefabAirportStamp = null;

		[SerializeField]
		private GameObject m_prefabTicketRotation = null;

		[SerializeField]
		private GameObject m_prefabWinAnimation = null;

		[SerializeField]
		private Material m_ScratchMaterial;
		public Material _ScratchMaterial { get { return m_ScratchMaterial; } }

		[SerializeField]
		private GameObject m_prefabFingerPointer = null;
		private GameObject m_goFingerPointer = null;

		private AirPort_Win m_AirPort_Win = null;
		// 기차표 회전 Object
		private GameObject m_goTicketRotation = null;
		// 비행기표 Stamp Object
		private GameObject m_goAirportStamp = null;
		// 당첨 Animation Object
		private GameObject m_goWinAnimation = null;



		private RectTransform m_rfAirportStamp;
		public RectTransform _rfAirportStamp { get { return m_rfAirportStamp; } }

		private float m_fShiney = 0;

		[SerializeField]
		private float m_fShineySpeed = 0.5f;

		private void Awake()
		{
			m_Instance = this;
			// 자동으로 감김
			initAinamtion();

			// 기차표 회전 Animation
			if (m_goTicketRotation != null)
			{
				Transform tf = m_goTicketRotation.transform.GetChild(0);
				if (tf != null)
				{
					m_AnimationEndCallBack = tf.GetComponent<AnimationEndCallBack>();
					m_AnimationEndCallBack.setEndCallBack(onEndAnimation, AutoRandomlyGenerate9WiningCode);
				}
			}


			// 비행기표 Stamp
			if (m_goAirportStamp != null)
			{
				m_goAirportStamp.SetActive(false);
				m_rfAirportStamp = m_goAirportStamp.GetComponent<RectTransform>();
				// 도장이 찍히는 Animation 끝나고 Callback() 때문에 collider와 component가 활성화 상태이므로
				// 끝나는 시점에 비활성화로 전환한다.
				m_StampAnimationEndCallBack = m_goAirportStamp.GetComponentInChildren<AnimationEndCallBack>(true);
				m_StampAnimationEndCallBack.setEndCallBack(StampAnimationEnd, null);
			}

			// 16:10 비율보다 큰 해상도에서는 카드의 왼쪽과 오른쪽 편차가 너무 커져서 보기 좋지 않으므로
			// 16:10(1.6) 대비 현재 해상도의 비율 차이를 구해서 카드의 X 크기를 줄여준다.
 			float ratio = (float)Screen.width / Screen.height;
			if (ratio < 1.6f)
			{
				Transform tf = null;
				float radio = ratio / 1.6f;
				Vector3 pos = new Vector3(0, 0, 0);

				// 카드 배경
				tf = m_ScratchCardLayout.transform;
				pos = tf.localPosition;
				pos.x *= radio;
				tf.localPosition = pos;
				tf.localScale = new Vector3(radio, radio, 1f);

				// 숫자 Manager
				tf = m_ScrachNumManager.transform;
				pos = tf.localPosition;
				pos.x *= radio;
				tf.localPosition = pos;
				tf.localScale = new Vector3(radio, radio, 1f);
			}
		}

		/// <summary>
		/// GameMan Start() 함수에서 실행됨.
		/// </summary>
		public void _Start()
		{
			if (m_ScratchCardLayout != null)
			{
				m_ScratchCardLayout.InitCallBack(_Instance.OpenOneWiningCode);
			}
		}

		/// <summary>
		/// Stamp Object와 Animation에 대한 Prefab을 instance해서 화면에 표시해준다.
		/// </summary>
		void initAinamtion()
		{
			// instantiate And Set Parent & Reset position, Scale
			// Stamp 도장 Image
			// @Stamp를 미리 instance해 두고, 끝에 찍히는 Animation이 끝나면 Callback 발생시키게 해서(자동 Disable처리가 된다.)
			// 끝나는 시간에 m_goArplaneTicketStamp.SetActive(false)처리한다.
			m_goAirportStamp = CreateObjectFromPrefab(m_prefabAirportStamp, m_tfStampParent);
			// 모든 Object가 비활성화 상태이면 Awake()을 호출하지 않기때문에,
			// 강제적으로 활성화 시킨다.
			// 이 때 Animation은 활성화 되지 않는다.
			m_goAirportStamp.SetActive(true);

			// 기차표 회전 Animation
			m_goTicketRotation = CreateObjectFromPrefab(m_prefabTicketRotation, m_tfTicketRotationParent);


			// 당첨 Animation
			m_goWinAnimation = CreateObjectFromPrefab(m_prefabWinAnimation, m_tfWinAnimationParent);
			m_AirPort_Win = m_goWinAnimation.GetComponent<AirPort_Win>();

			// 자동 Scratch할 때 카드 위에 표시하는 손가락 Pointer
			m_goFingerPointer = CreateObjectFromPrefab(m_prefabFingerPointer, m_tfFingerPointerParent);
		}


		/// <summary>
		/// prefabObject에 대한 GameObject instance를 하고, 부모 tfParent에 종속시켜
		/// Scale과 position을 Reset 해준다.
		/// </summary>
		GameObject CreateObjectFromPrefab(GameObject prefabObject, Transform tfParent)
		{
			GameObject go = null;
			go = Instantiate(prefabObject, tfParent) as GameObject;

			RectTransform rtf = go.GetComponent<RectTransform>();
			rtf.localScale = new Vector3(1f, 1f, 1f);
			rtf.position = tfParent.position;
			rtf.localEulerAngles = new Vector3(0, 0, 0);
			go.SetActive(false);
			return go;
		}

		/// <summary>
		/// 비행기표를 Scratch할 수 있게 만들어준다.
		/// </summary>
		/// <param name="bActive"></param>
		public void SetActiveScratchArea(bool bActive)
		{			
			m_iMatchCount = 0;

			// 카드를 활성화/비활성화한다.
			m_ScratchCardLayout.SetActive(bActive);

			// 마크
			m_ScrachNumManager.ClearAllWiningCodeMark(!bActive);

			// 카드를 처음 3개를 Scratch를 하면 손가락 Pointer가 표시된다.
			if (bActive)			
			{
				// 자동 Scratch를 하는 경우, 손가락 Pointer를 보여주지 않는다.
				if (GameMainProcess._Instance._bAutoSpin == false)
				{
					m_goFingerPointer.SetActive(bActive);
				}
			}
			else
			{
				m_LinesManager.Clear();
			}


			// 한번에 1줄씩 Line과 아래 숫자가 QUEUE로 Draw되므로 초기화 해준다.
			if (bActive)
			{
				// 카드를 뒤집을 수 있게 만들어준 경우에만..
				m_ScratchCardLayout._iCurrentOpenScratch = 0;				
			}
		}

		/// <summary>
		/// 숫자가 표시된 카드를 손가락으로 Scratch하여 표시되는 숫자가 있다면 CallBack되는 함수
		/// @주의
		/// 이벤트 발생 순서는
		/// 1) 카드 Scratch
		/// 2) CallBack
		/// 3) Animation
		/// </summary>
		/// <param name="pos"></param>
		public UserCode OpenOneWiningCode(int pos, ref int iCurrentOpenScratch, out bool bFinish)
		{
			UserCode userTarget = null;
			bFinish = false;

			if (!m_ScratchCardLayout.DoesFinishAllScratch())
			{
				if (pos < 0)
				{
					pos = 0;
				}


				if (NormalGame._Instance.AddNewSelectedPos(pos, iCurrentOpenScratch, out userTarget))
				{
					iCurrentOpenScratch++;
					ShowCanScratchCount(iCurrentOpenScratch); ;


					if (m_ScratchCardLayout.DoesFinishAllScratch())
					{
						// 9개 Scratch가 끝나면, 소리 발생시킴.
						SoundMgr._Instance.Play(eSoundKind.OPEN);
					}
				}

			}

			// result
			return userTarget;
		}

		/// <summary>
		/// 결과 연출 적용 - 패배 당첨금 없는 경우 메세지 표시
		/// </summary>
		/// <param name="iWinMoney"></param>
		public void ShowResult(int iWinMoney)
		{
			if (iWinMoney > 0)
			{
				StartCoroutine(RunWinAnimation());
			}
			else
			{
				Coroutine CR = StartCoroutine(RunLostResult());
			}
		}

		/// <summary>
		/// 결과값이 없을 경우 일정 교혹 후 결과연출 종료 처리
		/// </summary>
		/// <returns></returns>
		IEnumerator RunLostResult()
		{
			yield return new WaitForSeconds(2f);

			GameMainProcess._Instance.SetCurrentWorkState(WorkState.WASH_WIN_MONEY);
		}

		/// <summary>
		/// 결과값이 있는 경우 사운드 재생 및 승리 연출 재생
		/// </summary>
		/// <returns></returns>
		IEnumerator RunWinAnimation()
		{
			yield return new WaitForSeconds(1.5f);

			// 당첨 소리 & 배경 발광
			SoundMgr._Instance.Play(eSoundKind.WIN);

			// 배팅 금액
			int iBetMoney = GameRoot._Instance.m_GameControl._iBetMoney;

			int iWinMoney = NormalGame._Instance._iWinMoney;

			if (iWinMoney >= (iBetMoney * NormalGame._Instance._iMultiple))
			{
				// BigWin 
				GameRoot._Instance.m_BigWin.showBigWinMoney(iWinMoney, iBetMoney, FinishResultAnimation);
				GameRoot._Instance.m_GameControlMgr.readyShareMessage();
			}
			else
			{
				ScratchView._Instance.PlayWinAnimation(0, iWinMoney, FinishResultAnimation);
			}
		}

		/// <summary>
		/// 현재 당첨 금액을 자동으로 증가하면서 찍어주면서
		/// 크레딧에 반영한다.
		/// </summary>
		public void WashWinMoney()
		{
			// Waiting 상태로 전환시켜놓고, Animation을 반영한다.
			GameMainProcess._Instance.SetCurrentWorkState(WorkState.Waiting);

			int iWinMoney = NormalGame._Instance._iWinMoney;

			GameRoot._Instance.m_GameControl.setTotalWin(iWinMoney);
			GameRoot._Instance.m_GameControl.startWashPoint();
		}

		/// <summary>
		/// 배팅결과 연출
		/// </summary>
		public void FinishResultAnimation()
		{
			GameMainProcess._Instance.SetCurrentWorkState(WorkState.WASH_WIN_MONEY);
		}

		/// <summary>
		/// 몇번 Scratch를 할 수 잇는지 표시한다.
		/// Rule 설명에 몇번 오픈가능한지 표시
		/// </summary>
		/// <param name="scratchCount"></param>
		public void ShowCanScratchCount(int scratchCount)
		{
			int canScratchCount = 9 - scratchCount;

			UITools.UIModifiedCharGenerator generator = NormalGame._Instance._CanScratchTimes;
			generator.ShowWords(canScratchCount.ToString());

			if (canScratchCount <= 5)
			{
				// 빨간색으로 표시
				generator.SetColor(Color.red);
			}
			else
			{
				generator.SetColor(Color.white);
			}

			if (scratchCount > 0)
			{
				if (m_goFingerPointer.activeSelf)
				{
					m_goFingerPointer.SetActive(false);
				}
			}
		}

		/// <summary>
		/// 기차표 Animation이 끝나면 CallBack을 받아서 처리하는 함수
		/// 기차표 회전 Object를 Disable처리
		/// </summary>
		void onEndAnimation()
		{
			m_goTicketRotation.SetActive(false);
		}

		/// <summary>
		/// 비행기 도장이 찍히는 Animation이 끝나면 도장 Object를 비활성화하는 CallBack
		/// </summary>
		void StampAnimationEnd()
		{
			m_goAirportStamp.SetActive(false);
		}

		/// <summary>
		/// 남은 Scratch 횟수를 초기화하고 새 게임을 시작한다.
		/// </summary>
		void AutoRandomlyGenerate9WiningCode()
		{
			ShowCanScratchCount(0);
			NormalGame._Instance.StartNewGame();
		}

		/// <summary>
		/// 기차표가 회전하는 Animation을 시작한다.
		/// </summary>
		public void StartTicketAnimation()
		{
			m_goTicketRotation.SetActive(true);
		}

		public bool IsPlayingAirAnimation()
		{
			return m_AirPort_Win.bIsPlaying;
		}

		public void PlayWinAnimation(int start, int end, UnityEngine.Events.UnityAction unityEventFinishAnimation)
		{
			m_AirPort_Win.Play(start, end, unityEventFinishAnimation);
		}

		// Table의 숫자 부분을 com Server로 부터 받아온 값을 인자로 넣어 당첨 숫자를 채워준다.
		public void AutoDisplayOpenedNumberCode(List<UserCode> usercode, int count)
		{
			m_ScratchCardLayout.AutoDisplayOpenedNumberCode(usercode, count);
		}

		public void DisplayOneNumberCode(UserCode usercode)
		{
			m_ScratchCardLayout.DisplayOneNumberCode(usercode, true);
		}

		public void DisplayAllNumberCodes(List<UserCode> listUserCode)
		{
			m_ScratchCardLayout.DisplayAllNumberCodes(listUserCode);
		}

		public int getCurrentOpenNum() {
			return m_ScratchCardLayout._iCurrentOpenScratch;
		}

		public void ShowAllWiningCode()
		{
			m_ScrachNumManager.ShowAllWiningCode();
		}

		public void ShowSpecialMark()
		{
			m_ScrachNumManager.ShowSpecialMark();
		}

		public void ChangeWiningCode(UnityAction StartGame)
		{
			m_ScrachNumManager.ChangeWiningCode(StartGame);
		}

		public void SetMatch(int index, int type)
		{
			m_ScrachNumManager.SetMatch(index, type);
		}

		private bool m_bShine = false;
		public void SetMaterialShine()
		{
			if (m_bShine)
			{
				m_fShiney += m_fShineySpeed * Time.deltaTime;
				if (m_fShiney >= 1.0f)
				{
					m_fShiney = 1.0f;
					m_fShineySpeed = -m_fShineySpeed;
				}
				else if (m_fShiney <= 0f)
				{
					m_fShiney = 0;
					m_fShineySpeed = -m_fShineySpeed;
				}
				if (m_ScratchMaterial != null)
				{
					m_ScratchMaterial.SetFloat("_BeShiney", m_fShiney);
				}
			}
		}

		public void StartShine()
		{
			m_fShiney = 0;
			m_bShine = true;
		}

		public void StopShine()
		{
			m_bShine = false;
		}

		private int m_iMatchCount = 0;
		public int _iMatchCount { get { return m_iMatchCount; } }
		public void ShowWiningCode(int pos, int type = 0)
		{
			SetMatch(pos, type);
			
			m_iMatchCount++;
		}

		AnimationEndCallBack m_AnimationEndCallBack;
		AnimationEndCallBack m_StampAnimationEndCallBack;
		public AnimationEndCallBack _StampAnimationEndCallBack { get { return m_StampAnimationEndCallBack; } }
	}
}
