/*
 * Drives the lottery machine's visuals frame by frame: a glass frame spins while a flag is set,
 * and a ball image steps through sprite frames under a small state machine. init loads all sprites
 * from the shared "Lotto" resource library through CLottoViewMgr. It must run before runUpdate,
 * which the owner calls every frame. The owner starts a round by setting START and the spin flag,
 * and later sets OPERATION_END. The machine then winds down by itself and reports completion
 * through the callback passed to init.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Message;

namespace Lobby {
	public class CLottoViewMachine : MonoBehaviour {
		#region const private	
		/// <summary>
		/// Frame counts of the looping set and the start/stop set; they size the sprite arrays
		/// below and bound the frame index.
		/// </summary>
		private static int LOTTO_MACHINE_BALL_CYCLE_COUNT = 19;
		private static int LOTTO_MACHINE_START_BALL_CYCLE_COUNT = 10;
		/// <summary>
		/// Spin speed in degrees per second around the z axis.
		/// </summary>
		private static float ROTATING_ANGLE_TATE = 250;
		#endregion

		#region public
		public enum ELottoMachineBall {
			START,
			IN_OPERATION,
			OPERATION_END,
			READY_END,
			END,
		}


		public bool _bRunLottoMachineRotatingFrameRotate {get{return m_bRunLottoMachineRotatingFrameRotate;}set{m_bRunLottoMachineRotatingFrameRotate = value;}}
        public ELottoMachineBall _eLottoMachineBall { get { return m_eLottoMachineBall; } set { m_eLottoMachineBall = value; } }
		#endregion

		private Sprite[] m_spriteArrLottoMachineBallCycle = new Sprite[LOTTO_MACHINE_BALL_CYCLE_COUNT];
		private Sprite[] m_spriteArrLottoMachineStartBallCycle = new Sprite[LOTTO_MACHINE_START_BALL_CYCLE_COUNT];
		[SerializeField]
		private Image m_imgLottoMachineFloor;
		[SerializeField]
		private Image m_imgLottoMachineRotatingFrame;
		private RectTransform m_recttfLottoMachineRotatingFrame;
		[SerializeField]
		private Image m_imgLottoMachineBall;
		/// <summary>
		/// Accumulates frame time; one sprite step is taken per 0.03 s and the remainder carries
		/// over to the next call.
		/// </summary>
		private float m_fLottoMachineBallCycleTime = 0;
		/// <summary>
		/// Index into whichever sprite array the current state uses; START reads the start array
		/// from this value, which the END path leaves at 0.
		/// </summary>
		private int m_iLottoMachineBallCyclePosition = 0;
		[SerializeField]
		private Image m_imgLottoMachineFrame;
		[SerializeField]
		private Image m_imgLottoMachineBase;
		[SerializeField]
		private RectTransform m_recttfAnumationBall;



		private bool m_bRunLottoMachineRotatingFrameRotate; // 폐 월드 발사기 회전 
		/// <summary>
		/// END means idle: runUpdateLottoMachineBallCycle does nothing while in this state.
		/// </summary>
		private ELottoMachineBall m_eLottoMachineBall = ELottoMachineBall.END;

		private UnityAction m_unityactionEndOfTure;

		private GameObject m_goEffects;

		/// <summary>
		/// Stores the end-of-round callback, loads the static sprites, then loads both frame sets
		/// by index key; e.g. loop frame 7 is "RollingBall_0007", while standby keys pad the index
		/// to five digits.
		/// </summary>
		public void init(UnityAction _unityactionEndOfTure) {
			m_unityactionEndOfTure = _unityactionEndOfTure;
			m_imgLottoMachineFloor.sprite = CLottoViewMgr.getResource("lottery_glass_0") as Sprite;
			m_imgLottoMachineRotatingFrame.sprite = CLottoViewMgr.getResource("lottery_glass_2") as Sprite;
			m_recttfLottoMachineRotatingFrame = m_imgLottoMachineRotatingFrame.rectTransform;
			m_imgLottoMachineFrame.sprite = CLottoViewMgr.getResource("lottery_glass_1") as Sprite;
			m_imgLottoMachineBase.sprite = CLottoViewMgr.getResource("lottery_base") as Sprite;

			for(int i = 0 ; i < LOTTO_MACHINE_BALL_CYCLE_COUNT ; i ++) {
				m_spriteArrLottoMachineBallCycle[i] = CLottoViewMgr.getResource("RollingBall_"+(i).ToString().PadLeft(4, '0')) as Sprite;
			}

			for(int i = 0 ; i < LOTTO_MACHINE_START_BALL_CYCLE_COUNT ; i ++) {
				m_spriteArrLottoMachineStartBallCycle[i] = CLottoViewMgr.getResource("RollingBall_standby_" + "_" + (i).ToString().PadLeft(5,'0')) as Sprite;
			}

			// The effect is instantiated under this machine and starts hidden; the manager turns
			// it on in spendDiamondAction and runMachineBallReadyEnd hides it again.
			m_goEffects = CLottoViewMgr.addGameObject(CLottoViewMgr.getResource("Electrical") as GameObject, this.transform, Vector3.zero);
			showEffect(false);
			
			m_imgLottoMachineBall.sprite = m_spriteArrLottoMachineStartBallCycle[0];
		}
	
		public Vector3 getAnumationBallPosition() {
			return m_recttfAnumationBall.position;
		}

		public Vector3 getMachinePosition() {
			return m_imgLottoMachineBall.transform.position;
		}

		public void showEffect(bool bStatus) {
			m_goEffects.SetActive(bStatus);
		}


		#region public Update
		public void runUpdate() {
			runUpdateLottoMachineRotatingFrameRotate();
			runUpdateLottoMachineBallCycle();
		}
		private void runUpdateLottoMachineRotatingFrameRotate() {
			if(m_bRunLottoMachineRotatingFrameRotate) {
				m_recttfLottoMachineRotatingFrame.Rotate(new Vector3(0,0,ROTATING_ANGLE_TATE * Time.deltaTime));
			}
		}

		private void runUpdateLottoMachineBallCycle() {
			if(m_eLottoMachineBall != ELottoMachineBall.END) {
				m_fLottoMachineBallCycleTime += Time.deltaTime;
				
				// Only one step happens per call: with 0.05 s accumulated, one frame is shown and
				// 0.02 s is kept for the next call.
				if(0.03f <= m_fLottoMachineBallCycleTime) {
					m_fLottoMachineBallCycleTime -= 0.03f;

					switch(m_eLottoMachineBall) {
						case ELottoMachineBall.START : runMachineBallStart(); break;
						case ELottoMachineBall.IN_OPERATION : runMachineBallInOperation(); break;
						case ELottoMachineBall.OPERATION_END : runMachineBallOperationEnd() ; break;
						case ELottoMachineBall.READY_END : runMachineBallReadyEnd(); break;
					}	
				}
			}
		}

		/// <summary>
		/// Plays the start frames forward once; after showing frame 9 it switches to the loop,
		/// starting at frame 0.
		/// </summary>
		private void runMachineBallStart() {
			m_imgLottoMachineBall.sprite = m_spriteArrLottoMachineStartBallCycle[m_iLottoMachineBallCyclePosition];
			m_iLottoMachineBallCyclePosition++;
			if(m_iLottoMachineBallCyclePosition >= LOTTO_MACHINE_START_BALL_CYCLE_COUNT) {
				m_eLottoMachineBall = ELottoMachineBall.IN_OPERATION;
				m_iLottoMachineBallCyclePosition = 0;
			}
		}

		/// <summary>
		/// Loops frames 0 to 18 indefinitely until the owner changes the state.
		/// </summary>
		private void runMachineBallInOperation() {
			m_imgLottoMachineBall.sprite = m_spriteArrLottoMachineBallCycle[m_iLottoMachineBallCyclePosition];
			m_iLottoMachineBallCyclePosition++;
			if(m_iLottoMachineBallCyclePosition >= LOTTO_MACHINE_BALL_CYCLE_COUNT) {
				m_iLottoMachineBallCyclePosition = 0;
			}
		}

		/// <summary>
		/// Keeps looping until the index has wrapped to 0, so the ball stops on frame 0; e.g.
		/// entered at 17, it shows 17, then 18, then 0, and switches to READY_END with index 9.
		/// </summary>
		private void runMachineBallOperationEnd() {
			m_imgLottoMachineBall.sprite = m_spriteArrLottoMachineBallCycle[m_iLottoMachineBallCyclePosition];
			if(m_iLottoMachineBallCyclePosition == 0) {
				m_eLottoMachineBall = ELottoMachineBall.READY_END;
				m_iLottoMachineBallCyclePosition = LOTTO_MACHINE_START_BALL_CYCLE_COUNT - 1;
			} else {
				m_iLottoMachineBallCyclePosition++;
				if(m_iLottoMachineBallCyclePosition >= LOTTO_MACHINE_BALL_CYCLE_COUNT) {

					m_iLottoMachineBallCyclePosition = 0;
				}
			}
		}

		/// <summary>
		/// Plays the start frames backward from 9 down to 0, then hides the effect, goes idle and
		/// invokes the end-of-round callback.
		/// </summary>
		private void runMachineBallReadyEnd() {
			m_imgLottoMachineBall.sprite = m_spriteArrLottoMachineStartBallCycle[m_iLottoMachineBallCyclePosition];
			if(m_iLottoMachineBallCyclePosition == 0) {
				showEffect(false);
				m_eLottoMachineBall = ELottoMachineBall.END;
				if(null != m_unityactionEndOfTure) {
					m_unityactionEndOfTure.Invoke();
				}
			} else {
				m_iLottoMachineBallCyclePosition--;
			}
		}
		#endregion
	}
}
