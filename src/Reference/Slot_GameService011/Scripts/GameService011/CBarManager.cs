/*
 * Positions the five reels and mirrors each reel's three visible cells with PlayUnit objects,
 * which carry the result icons and the win animations. SetBarPos lays out the bars; through Init,
 * AddUnit and AddUnitToBar it clones one PlayUnit per slot cell and hands three to each CBarUnit.
 * StartRun hides the PlayUnits behind the spinning reels with staggered stop ticks. SetResult
 * feeds targets to both the reels and the PlayUnits, and OnStop swaps the PlayUnits back in.
 * ResetPlayUnit rebuilds the flat unit and result arrays from the bars' current order and
 * re-targets the reels.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Public;

namespace GameService011
{
    public class CBarManager : Public.CBarManager
    {
        static int MAX_UNIT = 15;

        #region ----- 임시 -----
        static int BAR_COUNT = 5;
        static int BAR_UNIT = 15;
        #endregion

        // 큰 바 묶음.
        [SerializeField] CBarUnit[] m_AryBarUnit = new CBarUnit[5];
        int[] m_iAryResult;

        // 바의 열. 해서 바유닛 (5개)
        [SerializeField] GameObject m_pPlayUnit;

        List<Public.CSlotUnit> m_SlotUnit = new List<Public.CSlotUnit>();

        PlayUnit[] m_AryPlayUnit;//폭파 유닛들
        public PlayUnit[] AryPlayUnit
        {
            get { return m_AryPlayUnit; }
        }
        public CBarUnit[] AryBarUnit
        {
            get { return m_AryBarUnit; }
        }
        /// <summary>
        /// Horizontal step between bars: starting from (-362, 165), the five bars land at x = -362,
        /// -180, 2, 184 and 366.
        /// </summary>
        Vector2 m_vMorePos = new Vector2(182, 0);


        // 정지시키는 틱
        int m_iAutoStopTick = 35;
        // 증가시키는 틱
        int m_iMoreTick = 2;

        #region ------정지시, 타겟.출력, 시작돌기 -------

        public void OnStop()
        {
            setPlayUnitActive(true);
        }

        /* 바위치 설정*/
        public void SetBarPos()
        {
            Vector2 vPos = new Vector2(-362, 165);
            for (int i = 0; i < m_listBarUnit.Count; i++)
            {
                m_listBarUnit[i].transform.localPosition = vPos;
                vPos += m_vMorePos;
            }
            Init();
        }

        /* 시작시 돌기*/
        public void StartRun()
        {
            setPlayUnitActive(false);
            for (int i = 0; i < m_listBarUnit.Count; i++)
            {
                // Each bar stops 2 ticks after the one to its left: 35, 37, 39, 41, 43.
                m_listBarUnit[i].m_iAutoStopTick = m_iAutoStopTick + (i * m_iMoreTick);
            }
            BarStartRun();
        }

        /* 목표값 추가 */
        public void SetResult(int[] _iAryResult)
        {
            // The array is kept by reference, so ResetPlayUnit later overwrites the caller's array
            // in place.
            m_iAryResult = _iAryResult;
            int iIndex = 0;
            for (int i = 0; i < m_listLineTarget.Count; i++)
            {
                for (int j = 0; j < m_listLineTarget[i].Length; j++)
                {
                    // The index runs bar by bar. With three targets per bar, result[4] goes to bar
                    // 1, cell 1 and to PlayUnit 4.
                    m_listLineTarget[i][j] = m_iAryResult[iIndex];
                    m_AryPlayUnit[iIndex].setIcon(m_iAryResult[iIndex]);
                    iIndex++;
                }
                m_listBarUnit[i].setTarget(m_listLineTarget[i]);
            }
        }

        /* 결과값 변형 */
        public void ResetAssign(int[] _iAryTarget)
        {
            int iIndex = 0;
            for (int i = 0; i < m_listLineTarget.Count; i++)
            {
                // Each bar's values are written in reverse index order, the opposite of SetResult.
                for (int j = m_listLineTarget[i].Length -1; j >= 0; j--)
                {
                    m_listLineTarget[i][j] = _iAryTarget[iIndex];
                    iIndex++;
                }
                m_listBarUnit[i].ResetAssign(m_listLineTarget[i]);
            }
        }

        /* 결과값 넘겨주기 */
        public int[] getResult()
        {
            // Null until SetResult has stored an array.
            if (m_iAryResult != null)
                return m_iAryResult;
            return null;
        }

        public void ResetPlayUnit()
        {
            int iIndex = 0;
            PlayUnit vUnit = null;
            // Rebuilt from each bar's getAryPlayUnit, which CBarUnit reorders after a cascade.
            // Index i*3 + j matches the layout AddUnitToBar used.
            m_AryPlayUnit = new PlayUnit[MAX_UNIT];

            for (int i = 0; i < m_AryBarUnit.Length; i++)
            {
                for (int j = 0; j < m_AryBarUnit[i].getAryPlayUnit.Length; j++)
                {
                    iIndex = (i * 3) + j;
                    vUnit = m_AryBarUnit[i].getAryPlayUnit[j];
                    m_AryPlayUnit[iIndex] = vUnit;
                    // SetResult must have run first, because icons are written into m_iAryResult
                    // in place. ResetAssign then reverses each bar's values into its targets.
                    m_iAryResult[iIndex] = vUnit.iIconIndex;
                }
            }

            ResetAssign(m_iAryResult);
        }
        #endregion

        #region -------- Private Method --------
        /*
        * 처음 시작에 바에 있는 SlotUnit을 받아오기 , 15개 있음
        * 리스트에 받아온 걸 추가
        */
        void Init()
        {
            for (int i = 0; i < m_listBarUnit.Count; i++)
            {
                // Cells are collected bar by bar, three per bar; AddUnit and AddUnitToBar rely on
                // this order.
                for (int j = 0; j < 3; j++)
                    m_SlotUnit.Add(m_listBarUnit[i].getSlotUnit(j));
            }
            AddUnit();
        }

        /*
        * 유닛 만들어서 바에 있는 유닛 위치에 배치, 만든 유닛은 비활성
        * 바에 있는 유닛들의 vector3값을 만든 유닛에 다 넣기
        */
        void AddUnit()
        {
            m_AryPlayUnit = new PlayUnit[MAX_UNIT];

            for (int i = 0; i < m_SlotUnit.Count; i++)
            {
                //유닛 만들기
                GameObject pUnitObj = GameObject.Instantiate(m_pPlayUnit) as GameObject;
                Transform tr = m_SlotUnit[i].transform;
                // Each PlayUnit takes its cell's parent, scale and world position so it can stand
                // in for the cell, and it starts inactive.
                pUnitObj.transform.SetParent(tr.parent);
                pUnitObj.transform.localScale = tr.localScale;
                pUnitObj.transform.position = tr.position;

                m_AryPlayUnit[i] = pUnitObj.GetComponent<PlayUnit>();
                m_AryPlayUnit[i].Init();
                pUnitObj.SetActive(false);
            }
            AddUnitToBar();
        }

        /*
        * 바 다섯 개 한테  
        * playUnit 리스트의 걸 넣어줌, 바 하나에 playUnit 3개 게임오브젝트 3개
        */
        void AddUnitToBar()
        {
            for (int i = 0; i < BAR_COUNT; i++)
            {
                for (int j = 0; j < (BAR_UNIT / 5); j++)
                {
                    // PlayUnit i*3 + j goes to bar i, cell j, matching the collection order in
                    // Init.
                    m_AryBarUnit[i].setPlayUnit(j, m_AryPlayUnit[(i * (BAR_UNIT / 5)) + j]);
                }
            }
        }


        void setPlayUnitActive(bool bEnable)
        {
            for (int i = 0; i < m_listBarUnit.Count; i++)
            {
                // Bars and PlayUnits are shown oppositely. Every PlayUnit gets setEnable(true)
                // whichever way the switch goes.
                m_listBarUnit[i].SetUnitEnable(!bEnable);
            }

            for (int i = 0; i < m_AryPlayUnit.Length; i++)
            {
                m_AryPlayUnit[i].gameObject.SetActive(bEnable);
                m_AryPlayUnit[i].setEnable(true);
            }
        }
        #endregion
    }
}
