/*
 * Lays out the slot bars, places one display unit over each visible slot cell, and moves results
 * between a flat array and per-bar rows. SetBarPos must run first: it positions the bars and then
 * calls Init, which collects slot units and creates the matching PlayUnits. StartRun and OnbtnStop
 * only set each bar's stop tick and leave the spinning to the base class. SetResult and
 * ResetAssign both read the flat result in order, row by row. The display units and the bars' own
 * units are toggled against each other, so only one set is ever visible.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameService014
{
    public class CBarManager : Public.CBarManager
    {
        public delegate void BonusCallBack();

        [SerializeField]
        private GameObject m_pPlayUnit;

        /// <summary>
        /// 보여질 SlotUnit
        /// </summary>
        [SerializeField]
        private List<Public.CSlotUnit> m_SlotUnit = new List<Public.CSlotUnit>();


        /// <summary>
        /// With six bars Init collects 2+3+4+5+6+7 = 27 slot units, which fills this array exactly.
        /// </summary>
        [SerializeField]
        private PlayUnit[] m_AryPlayUnit = new PlayUnit[27];
        public PlayUnit[] AryPlayUnit
        {
            get { return m_AryPlayUnit; }
        }

        [SerializeField]
        private int m_iAutoStopTick = 30;

        private int m_iStopTick = 1;

        private int m_iMoreTick = 5;

        /// <summary>
        /// Step added between bar positions. Bar i sits at (-386 + 154i, 57 + 37i), so bar 2 sits
        /// at (-78, 131).
        /// </summary>
        private Vector2 m_vMorePos = new Vector2(154, 37);

        private int[] m_iAryResult;

        private BonusCallBack m_BonusCallBack;



        /// <summary>
        /// 정지버튼 클릭
        /// </summary>
        public void OnbtnStop()
        {
            // Bar i now stops after 1 + i ticks, so bars halt at once in left-to-right order.
            // m_listBarUnit needs at least as many entries as m_listLineTarget.
            for (int i = 0; i < m_listLineTarget.Count; i++)
            {
                m_listBarUnit[i].m_iAutoStopTick = m_iStopTick + i;
            }
        }

        public void SetBarPos()
        {
            Vector2 vAnchoredPosition = new Vector2(-386, 57);
            for (int i = 0; i < m_listBarUnit.Count; i++)
            {
                m_listBarUnit[i].transform.localPosition = vAnchoredPosition;
                vAnchoredPosition += m_vMorePos;
            }

            // Init must follow the positioning, because AddUnit copies each slot's world position
            // when it runs.
            Init();
        }

        /// <summary>
        /// 게임 시작
        /// </summary>
        public void StartRun()
        {
            SoundMgr.GetInstance.PlayRollMusic(true, false);

            setPlayUnitActive(false);
            for (int i = 0; i < m_listBarUnit.Count; i++)
            {
                // Stops are staggered: bar i gets 30 + 5i ticks, so bar 2 stops at 40.
                m_listBarUnit[i].m_iAutoStopTick = m_iAutoStopTick + i * m_iMoreTick;
            }
            BarStartRun();
        }

        public void SetResult(int[] _iAryResult)
        {
            // Keeps the caller's array object, not a copy.
            m_iAryResult = _iAryResult;
            int iAssignTarget = 0;
            for (int i = 0; i < m_listLineTarget.Count; i++)
            {
                for (int j = 0; j < m_listLineTarget[i].Length; j++)
                {
                    // The flat index keeps counting across rows. With rows of 2 and 3, entries 0–1
                    // fill row 0 and entries 2–4 fill row 1. The input must hold at least as many
                    // entries as there are cells.
                    m_listLineTarget[i][j] = m_iAryResult[iAssignTarget];
                    m_AryPlayUnit[iAssignTarget].setIcon(m_arySprite, _iAryResult[iAssignTarget]);
                    ++iAssignTarget;
                }
                m_listBarUnit[i].setTarget(m_listLineTarget[i]);
            }
        }

        /// <summary>
        /// Returns the live row list itself, so changes made by the caller reach the bars' targets.
        /// </summary>
        public List<int[]> getResult()
        {
            if (m_listLineTarget != null)
                return m_listLineTarget;

            return null;
        }


        /// <summary>
        /// 연출없이 바로 멈춰있기
        /// </summary>
        /// <param name="_iAryTarget"></param>
        public void ResetAssign(int[] _iAryTarget)
        {
            int iAssignTarget = 0;
            for (int i = 0; i < m_listLineTarget.Count; i++)
            {
                for (int j = 0; j < m_listLineTarget[i].Length; j++)
                {
                    m_listLineTarget[i][j] = _iAryTarget[iAssignTarget];
                    ++iAssignTarget;
                }
                // Unlike SetResult, this leaves the PlayUnit icons untouched.
                m_listBarUnit[i].ResetAssign(m_listLineTarget[i]);
            }
        }

        /// <summary>
        /// 정지
        /// </summary>
        public void Onstop()
        {
            setPlayUnitActive(true);
        }

        /// <summary>
        /// 보너스게임전 연출 완료..
        /// </summary>
        public void BonusAniOver()
        {
            // setBonusCallBack must be called before this, or the delegate is null.
            m_BonusCallBack();
        }

        /// <summary>
        /// 초기화
        /// </summary>
        private void Init()
        {
            for (int i = 0; i < m_listBarUnit.Count; i++)
            {
                // Bar i contributes i + 2 slot units, indices 0 through i+1.
                for (int j = 0; j < i + 2; j++)
                {
                    m_SlotUnit.Add(m_listBarUnit[i].getSlotUnit(j));
                }
            }
            AddUnit();
        }

        /// <summary>
        /// 전광판 표기 Unit 생성.
        /// </summary>
        private void AddUnit()
        {
            for (int i = 0; i < m_SlotUnit.Count; i++)
            {
                // Each clone takes its slot's parent, scale and world position, and fills
                // m_AryPlayUnit from index 0.
                GameObject temp = Instantiate(m_pPlayUnit);
                Transform tempTransform = m_SlotUnit[i].transform;
                temp.transform.SetParent(tempTransform.parent);
                temp.transform.localScale = tempTransform.localScale;
                temp.transform.position = tempTransform.position;
                m_AryPlayUnit[i] = temp.GetComponent<PlayUnit>();
                m_AryPlayUnit[i].setEffect(temp.transform);
            }
        }

        private void setPlayUnitActive(bool b)
        {
            for (int i = 0; i < m_listBarUnit.Count; i++)
                m_listBarUnit[i].SetUnitEnable(!b);

            // Walks the whole array, so every entry must already exist, which AddUnit ensures.
            for (int i=0; i<m_AryPlayUnit.Length; i++)
                m_AryPlayUnit[i].gameObject.SetActive(b);
        }

        public void setBonusCallBack(BonusCallBack _CallBack)
        {
            m_BonusCallBack = _CallBack;
        }
    }
}
