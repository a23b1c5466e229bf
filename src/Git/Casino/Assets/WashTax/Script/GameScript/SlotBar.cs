/*
 * Animates one reel column made of stacked symbol units. Update moves a scroll offset, places each
 * unit below it and recycles the bottom unit to the top whenever the offset passes zero. Callers
 * drive it with setRun, setSlowdown and changeToWild, after which the column moves itself through
 * RUN, SLOWDOWN, STOP and SHOCK and ends in IDLE, which callers poll through m_eSlotState. While
 * slowing, recycled units receive the final symbols from the server data by the column's sibling
 * index, so sibling order must match column order.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameService003
{
    public class SlotBar : MonoBehaviour
    {
        public enum ESlotState
        {
            IDLE,
            RUN,
            SLOWDOWN,
            STOP,
            SHOCK
        }

        public GameObject m_slotUnit;
        

        [Header("這列共幾個元件(包含隱藏元件)")]
        public int m_iSlotRow;

        [Range(0f, 100f)]
        [Header("最高速度")]
        public float m_fMaxSpeed = 50f;

        [HideInInspector]
        public List<SlotUnit> m_lUnitInfo = new List<SlotUnit>();

        [HideInInspector]
        public SlotBar.ESlotState m_eSlotState;
        /// <summary>
        /// Taken from the unit prefab's height and used as both the stacking step and the wrap
        /// distance.
        /// </summary>
        float m_fUnitHeight;
        float m_fCurrentSpeed = 1f;
        
        /// <summary>
        /// Number of final symbols placed during the current slowdown; setSlowdown resets it.
        /// </summary>
        int m_iEndCount;

        /// <summary>
        /// Vertical offset of unit 0; unit i sits m_fUnitHeight * i below it, and 0 means the units
        /// are aligned.
        /// </summary>
        float m_fCurrentHead;
        float m_fStopDegree;
        bool m_bIsWild;

        void Start()
        {
            m_fUnitHeight = m_slotUnit.GetComponent<RectTransform>().rect.height;

            for (int i = 0; i < m_iSlotRow; i++)
            {
                GameObject go = Instantiate(m_slotUnit) as GameObject;
                m_lUnitInfo.Add(go.GetComponent<SlotUnit>());
                go.transform.SetParent(this.transform);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;

                m_lUnitInfo[i].m_rTransform.anchoredPosition = new Vector2(0, -i * m_fUnitHeight);
            }
        }

        void Update()
        {
            if (m_eSlotState == ESlotState.IDLE)
                return;

            if (m_eSlotState == ESlotState.RUN)
            {
                // Speed grows 1.5 times per frame from 1 and is capped: 1.5 to the 10th power is
                // about 57.7, so the default cap of 50 is reached on the tenth frame.
                m_fCurrentSpeed *= 1.5f;
                if (m_fCurrentSpeed > m_fMaxSpeed)
                {
                    m_fCurrentSpeed = m_fMaxSpeed;
                }

                m_fCurrentHead -= m_fCurrentSpeed;

                // On wrap, the last unit moves to the front and gets a random symbol, so the
                // column always keeps m_iSlotRow units.
                if (m_fCurrentHead <= 0.0f)
                {
                    m_fCurrentHead += m_fUnitHeight;
                    m_lUnitInfo.Insert(0, m_lUnitInfo[m_lUnitInfo.Count - 1]);
                    m_lUnitInfo.RemoveAt(m_lUnitInfo.Count - 1);
                    changeIcon(0, false);
                }
                fixPosition();
            }
            else if (m_eSlotState == ESlotState.SLOWDOWN)
            {
                if (m_bIsWild)
                {
                    // For a wild column the step scales with frame time; at 30 frames per second
                    // it equals the normal per-frame step.
                    m_fCurrentHead -= m_fCurrentSpeed * Time.deltaTime * 30;
                }
                else
                {
                    m_fCurrentHead -= m_fCurrentSpeed;
                }
                if (m_fCurrentHead <= 0.0f)
                {
                    m_fCurrentHead += m_fUnitHeight;
                    m_lUnitInfo.Insert(0, m_lUnitInfo[m_lUnitInfo.Count - 1]);
                    m_lUnitInfo.RemoveAt(m_lUnitInfo.Count - 1);
                    changeIcon(0, true);
                    // The column stops after m_lUnitInfo.Count - 1 final symbols; with four units,
                    // three final symbols are placed and the fourth unit remains the hidden one.
                    if (m_iEndCount >= m_lUnitInfo.Count- 1)
                    {
                        setStop();
                    }
                }
                fixPosition();
            }
            else if (m_eSlotState == ESlotState.STOP)
            {
                // STOP keeps scrolling at the same speed until the units line up, then starts the
                // bounce.
                m_fCurrentHead -= m_fCurrentSpeed;
                if (m_bIsWild)
                {
                    m_bIsWild = false;
                }
                if (m_fCurrentHead <= 0.0f)
                {
                    setShock();
                }
                fixPosition();
            }
            else if (m_eSlotState == ESlotState.SHOCK)
            {
                // Damped bounce: speed shrinks by 0.7 each frame and the offset swings with a
                // cosine stepping 0.8 rad per frame; from a speed of 50 it drops below 1 after 11
                // frames and snaps to 0.
                m_fCurrentSpeed *= 0.7f;
                if (m_fCurrentSpeed < 1f)
                {
                    m_fCurrentHead = 0f;
                    fixPosition();
                    m_eSlotState = ESlotState.IDLE;
                    return;
                }

                m_fCurrentHead = -m_fCurrentSpeed * Mathf.Cos(m_fStopDegree);
                m_fStopDegree += 0.8f;
                fixPosition();
            }
        }

        //調整UI位置
        void fixPosition()
        {
            for (int i = 0; i < m_lUnitInfo.Count; i++)
            {
                Vector2 v = Vector2.zero;
                v.y = m_fCurrentHead - i * m_fUnitHeight;
                m_lUnitInfo[i].m_rTransform.anchoredPosition = v;
            }
        }

        void changeIcon(int index, bool isEnd)//改滾輪動畫
        {
            if (!isEnd)
            {
                m_lUnitInfo[index].setSprite(UnityEngine.Random.Range(1,11));//丟別bar種的隨機值
            }
            else
            {
                if (!m_bIsWild)
                {
                    // Final rows are filled bottom first: for column 3 the first recycled unit
                    // gets index 13, then 8, then 3.
                    m_lUnitInfo[index].setSprite(GameRoot.Instance.m_ServerData.m_arrFinalDisk[this.transform.GetSiblingIndex() + (2 - m_iEndCount) * 5]);
                }
                else
                {
                    m_lUnitInfo[index].changeWildSprite(m_iEndCount);
                }
                m_iEndCount++;
            }
        }

        public void setIdle()
        {
            m_eSlotState = ESlotState.IDLE;
        }

        public void setRun()
        {
            m_fCurrentSpeed = 1f;
            m_eSlotState = ESlotState.RUN;
        }

        public void setSlowdown()
        {
            m_iEndCount = 0;
            m_eSlotState = ESlotState.SLOWDOWN;
        }

        void setStop()
        {
            if (m_eSlotState == ESlotState.STOP)
                return;

            m_eSlotState = ESlotState.STOP;
        }

        void setShock()
        {
            GameRoot.Instance.onSlotShock(this.transform.GetSiblingIndex());
            m_eSlotState = ESlotState.SHOCK;
            m_fStopDegree = 0f;
        }

        public void changeToWild()
        {
            m_bIsWild = true;
        }

        public void forceChangeToWild()//強制設帶Wild
        {
            for (int i = 0; i < 3; i++)
            {
                // Unit 0 gets wild frame 2 and unit 2 gets frame 0.
                m_lUnitInfo[i].changeWildSprite(2 - i);
            }
        }

        [ContextMenu("Wild2")]
        public void forceChangeToWild2()//強制設帶Wild
        {
            for (int i = 0; i < 3; i++)
            {
                m_lUnitInfo[i].changeWildSprite2(2 - i);
            }
        }
    }
}
