/*
 * Animates one reel column of UI slot units. Start builds the units, and Update then runs a
 * per-frame state machine: RUN, then SLOWDOWN, STOP and SHOCK, and back to IDLE. A single scroll
 * offset, m_fCurrentHead, drives the layout. Each time it drops to zero or below, it is raised by
 * one unit pitch and the lowest unit is rotated to the top of the list, so the same objects cycle
 * endlessly. Callers start a spin with setRun and end it with setSlowdown; SLOWDOWN feeds result
 * icons in, then the bar stops, notifies GameService010Main and damps a short bounce.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameService010
{
    public class SlotBar : MonoBehaviour 
    {
        /// <summary>
        /// Update advances the states. Only setIdle, setRun and setSlowdown are public; STOP and
        /// SHOCK are entered from inside Update.
        /// </summary>
        public enum ESlotState //스롯바의 상태값
        {
            IDLE = 0, //대기중
            RUN, // 돌고있음
            SLOWDOWN, // 감속중
            STOP, // 멈춤
            SHOCK //충격
        };

        // Member Variable
        #region ----- Member Variable -----
        [SerializeField] GameObject m_goSlotUnit; //슬롯의 유닛원형
        public List<SlotUnit> m_listSlotUnit = new List<SlotUnit>(); //슬롯유닛들의 리스트
        SlotUnit m_slotUnit; // 슬롯 유닛
        [SerializeField] int m_iQuantity; //스롯바안에 들어가는 유닛의 갯수

        public ESlotState m_eSlotState = ESlotState.IDLE; //스롯바의 상태값

        /// <summary>
        /// Together with m_fMargin this gives the pitch (height + margin) used by every layout and
        /// wrap step.
        /// </summary>
        float m_fUnitHeight; //슬롯유닛 1개의 높이
       
        [SerializeField] float m_fMargin; //유닛간의 마진값

        [SerializeField] float m_fNormalMaxSpeed = 60f;
        [SerializeField] float m_fSpecialMaxSpeed = 75f;
        /// <summary>
        /// Caps the per-frame speed growth in RUN. Start resets it to the normal value;
        /// SetNormalMaxSpeed or _fMaxSpeed can change it afterwards.
        /// </summary>
        float m_fMaxSpeed = 60f; //최대스피드
        float m_fCurrentSpeed = 0.8f; //현재스피드

        /// <summary>
        /// Counts the result icons placed during SLOWDOWN. It picks the server-data row, and the
        /// slowdown ends once it reaches one less than the unit count.
        /// </summary>
        int m_iEndCount; //멈추기전 스롯바안에 들어가는 유닛값
        /// <summary>
        /// Offset added to every unit's y. While spinning it is pushed back up by one pitch
        /// whenever it reaches zero; in STOP it runs below zero, and in SHOCK it oscillates.
        /// </summary>
        float m_fCurrentHead; //현재스롯바의 heat값
        float m_fStopDegree; //멈추기전 각도값
        #endregion

        // @ Get, Set
        #region ----- Get, Set -----
        public float _fMaxSpeed
        {
            set { m_fMaxSpeed = value;  }
        }
        #endregion

        // @ Init
        #region ----- Init -----
        void Start() 
        {
            m_fMaxSpeed = m_fNormalMaxSpeed;
            //슬롯유닛 생성
            for (int i = 0; i < m_iQuantity; i++)
            {
                // 스롯유닛 생성
                GameObject go = Instantiate(m_goSlotUnit); 

                // 스롯유닛의 높이 정보읽기
                m_fUnitHeight = go.GetComponent<RectTransform>().rect.height; 
                
                // 컴포넌트를 읽는다
                SlotUnit slotUnit = go.GetComponent(typeof(SlotUnit)) as SlotUnit; 
                // m_fUnitHeight is overwritten for each instance, so layout uses the last
                // instance's height.
                m_listSlotUnit.Add(slotUnit);

                // 부모 설정
                slotUnit.transform.SetParent(this.transform);

                // 포지션 설정
                slotUnit.transform.localPosition = Vector3.zero;

                // 스케일 설정
                slotUnit.transform.localScale = Vector3.one;

               // 유닛들의 앵커 위치값을 보정
                m_listSlotUnit[i].m_rectTransform.anchoredPosition = new Vector2(0, -i * (m_fUnitHeight + m_fMargin) - m_fMargin); 
            }
        }

        /// <summary>
        /// true selects the normal cap (60 by default) and false the special cap (75 by default). A
        /// RUN in progress clamps to the new cap on its next frame.
        /// </summary>
        public void SetNormalMaxSpeed(bool _b)
        {
            if (_b)
                m_fMaxSpeed = m_fNormalMaxSpeed;
            else
                m_fMaxSpeed = m_fSpecialMaxSpeed;
        }
        #endregion

        #region ----- Logic -----
        // 유닛 상태 확인
        void Update()
        {
            // 처음에는 Idle
            if (m_eSlotState == ESlotState.IDLE)
                return;

            // 버튼을 누르면 run
            if (m_eSlotState == ESlotState.RUN)
            {
                // From the 1 set by setRun, speed grows 1.5x per frame: 1.5, 2.25, 3.375 … about
                // 57.7 on the tenth frame. On the eleventh frame it is clamped to the cap (60 by
                // default).
                m_fCurrentSpeed *= 1.5f;
                if (m_fCurrentSpeed > m_fMaxSpeed)
                    m_fCurrentSpeed = m_fMaxSpeed;

                m_fCurrentHead -= m_fCurrentSpeed;
                
                // 현재 유닛의 위치를 변화하는 경우 0보다 작으면 첫번째 칸을 하늘 높이 순환시키기 때문에 순서 변경 해서 위로 다시 올림
                if (m_fCurrentHead <= 0) 
                {
                    // Raise the head by one pitch and move the last (lowest) unit to index 0, so
                    // it reappears one pitch above the others with a random face.
                    m_fCurrentHead += m_fUnitHeight + m_fMargin;
                    m_listSlotUnit.Insert(0,  m_listSlotUnit[m_listSlotUnit.Count - 1]);
                    m_listSlotUnit.RemoveAt(m_listSlotUnit.Count - 1);
                    changeIcon(0, false);
                }

                // 위치설정
                fixPosition();
            }
            // 돌다가 멈춤
            else if (m_eSlotState == ESlotState.SLOWDOWN)
            {
                m_fCurrentHead -= m_fCurrentSpeed;

                if (m_fCurrentHead <= 0)
                {
                    m_fCurrentHead += m_fUnitHeight + m_fMargin;
                    m_listSlotUnit.Insert(0, m_listSlotUnit[m_listSlotUnit.Count - 1]);
                    m_listSlotUnit.RemoveAt(m_listSlotUnit.Count - 1);
                    // Here the rotated unit gets a result icon, and changeIcon counts it. With
                    // four units, the third result icon triggers setStop.
                    changeIcon(0, true);

                    // 슬롯정지
                    if (m_iEndCount >= m_listSlotUnit.Count - 1)
                        setStop();
                }

                fixPosition();
            }
            // 스톱
            else if (m_eSlotState == ESlotState.STOP)
            {
                // No wrap happens here: the head keeps its full speed until it crosses zero, the
                // rest position, and setShock is entered in that same frame.
                m_fCurrentHead -= m_fCurrentSpeed;

                if (m_fCurrentHead <= 0)
                {
                    setShock();
                }
                fixPosition();
            }
            else if (m_eSlotState == ESlotState.SHOCK)
            {
                // Damped bounce: speed shrinks 0.7x per frame and the head follows
                // -speed*cos(phase). From 60, it takes 12 frames for speed to fall below 1; the
                // head then snaps to 0 and the bar goes idle.
                m_fCurrentSpeed *= 0.7f;

                if (m_fCurrentSpeed < 1)
                {
                    m_fCurrentHead = 0;
                    fixPosition();
                    m_eSlotState = ESlotState.IDLE;
                    return;
                }
                m_fCurrentHead = -m_fCurrentSpeed * Mathf.Cos(m_fStopDegree);
                m_fStopDegree += 0.8f;
                fixPosition();
            }
        }

        // 스롯위치 설정
        void fixPosition()
        {
            // Places unit i at head - (i*pitch + margin). With height 100, margin 10 and head 0
            // this gives -10, -120, -230…, the same grid Start sets up, with index 0 on top.
            for (int i = 0; i < m_listSlotUnit.Count; i++)
            {
                Vector2 vPosition = Vector2.zero;
                vPosition.y = m_fCurrentHead - (i * (m_fUnitHeight + m_fMargin) + m_fMargin);
                m_listSlotUnit[i].m_rectTransform.anchoredPosition = vPosition;
            }
        }
	
        // 유닛의 아이콘을 새로운 아이콘으로 변경
        void changeIcon(int index, bool end)
		{
			if(!end)
			{
				// Spinning faces are random indexes 0 to 12, because the integer Random.Range
				// excludes its upper bound.
				m_listSlotUnit[index].setSprite(Random.Range(0, 13));
			}
            else
            {
                // The flat result array has 5 entries per row. The column is this bar's sibling
                // index and the row is 2 - m_iEndCount, so results are read from rows 2, 1, then
                // 0. For sibling 1 that means indexes 11, 6, then 1.
                m_listSlotUnit[index].setSprite(GameService010Main.Instance.m_serverData.m_arrServerData[(2 - m_iEndCount) * 5 + transform.GetSiblingIndex()]);
                ++m_iEndCount;
            }
		}
        #endregion

        // Method
        #region ----- Method -----
		public void setIdle()
		{
            m_eSlotState = ESlotState.IDLE;
		}
		
  		public void setRun()
		{
            m_fCurrentSpeed = 1f;
            m_eSlotState = ESlotState.RUN;
		}
		
		/// <summary>
		/// Clears the result counter so the following wraps read rows 2, 1 and 0 in turn.
		/// </summary>
		public void setSlowdown()
		{
            m_iEndCount = 0;		
            m_eSlotState = ESlotState.SLOWDOWN;
		}
		
        void setStop()
		{
			if(m_eSlotState == ESlotState.STOP)
				return;

            m_eSlotState = ESlotState.STOP;
		}
		
		void setShock()
		{
            // The main object is notified before the state changes, and the phase restarts at 0,
            // so the bounce begins at cos(0) = 1.
            GameService010Main.Instance.onSlotShock();
            m_eSlotState = ESlotState.SHOCK;
			m_fStopDegree = 0;
		}
        #endregion
    }
}
