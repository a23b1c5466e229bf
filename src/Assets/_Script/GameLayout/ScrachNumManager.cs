/*
 * Builds one number cell per child of a position template and shows on each cell the winning codes
 * held by NormalGame, as a tens sprite and a units sprite. A change request sets a state that
 * Update reads: for ten frames it regenerates and redraws the codes, then invokes an optional
 * callback. SetMatch marks a matched cell, either by moving the shared airport stamp onto it and
 * outlining it when the stamp animation ends, or by outlining it at once. m_CurrentIndex carries
 * the last matched cell between these calls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GameService013
{
    public class ScrachNumManager : MonoBehaviour
    {
        public Transform AllObjectPositons;
        public GameObject prefab_ScratchNum;
        public Transform NumberArea;
        public Image Background;

        /// <summary>
        /// Sized by the winning-code count, while Awake fills one slot per child of
        /// AllObjectPositons.
        /// </summary>
        private TableNum[] m_scriptTableNum = new TableNum[NormalGame.iNumOfWiningCodes];
        private int m_State = -1;       //1 Start  -1 Off
        private int m_PlayTimes;
        private int m_MaxPlayTimes = 10;
        /// <summary>
        /// Last cell passed to SetMatch; -1 means no cell is marked.
        /// </summary>
        private int m_CurrentIndex = -1;

        private Sprite[] m_Num;

        UnityAction m_UnityAction;

        void Awake()
        {
            m_CurrentIndex = -1;
            if (Background != null)
            {
                Background.sprite = SpritePool._Instatnce.Background;
            }
            m_Num = SpritePool._Instatnce.BigNumber;
            GameObject obj;
            Transform tra;
            // Each template child gives only a local position; the spawned cell is parented to
            // NumberArea with unit scale and no rotation.
            int count = AllObjectPositons.childCount;
            for (int i = 0; i < count; i++)
            {
                obj = Instantiate(prefab_ScratchNum);
                tra = obj.transform;
                tra.SetParent(NumberArea);

                tra.localScale = new Vector3(1f, 1f, 1f);
                tra.localPosition = AllObjectPositons.GetChild(i).localPosition;
                tra.localEulerAngles = new Vector3(0f, 0f, 0f);
                m_scriptTableNum[i] = obj.GetComponent<TableNum>();
            }

            // Draws the current codes at once, so the cells are not blank before the first change.
            ShowAllWiningCode();

        }

        void Update()
        {
            switch (m_State)
            {
                // Runs once per frame while active, so the codes visibly cycle once per frame.
                case 1:
                    NormalGame.GenerateWiningCode();
                    ShowAllWiningCode();

                    // With m_MaxPlayTimes at 10, the tenth regeneration stops the cycle.
                    m_PlayTimes++;
                    if (m_PlayTimes >= m_MaxPlayTimes)
                    {
                        m_State = -1;
                        // Clears the marked cell so the next SetMatch does not re-outline a cell
                        // from the previous round.
                        m_CurrentIndex = -1;
                        if (m_UnityAction != null)
                            m_UnityAction();
                    }
                    break;

            }
        }

        public void ShowAllWiningCode()
        {
            int iFirstNum;
            int iSecondNum;
            int code;
            Sprite firstSprite = null;
            List<byte> allCode = NormalGame._Instance.getWiningCode();
            for (int i = 0; i < NormalGame.iNumOfWiningCodes; i++)
            {
                code = allCode[i];
                // Splits a code into digits, e.g. 37 gives 3 and 7; 5 gives 0 and 5.
                iFirstNum = code / 10;
                iSecondNum = code - (iFirstNum * 10);

                // A zero tens digit gets no sprite, so single-digit codes show one digit.
                if (iFirstNum == 0)
                {
                    firstSprite = null;
                }
                else
                    firstSprite = m_Num[iFirstNum];

                m_scriptTableNum[i].ShowWiningCode(m_Num[iSecondNum], firstSprite);
                // Every redraw also hides the special mark.
                m_scriptTableNum[i].ShowSpecialCodeMark(false);
            }
        }

        /// <summary>
        /// 顯示"水滴"特殊符號 (Test用)
        /// </summary>
        public void ShowSpecialMark()
        {
            // Entries are read by cell index, so this list needs at least iNumOfWiningCodes items.
            List<bool> allCode = NormalGame._Instance.getSpecialCode();
            
            for (int i = 0; i < NormalGame.iNumOfWiningCodes; i++)
            {
                m_scriptTableNum[i].ShowSpecialCodeMark(allCode[i]);
            }
        }

        /// <summary>
        /// n次ChangeCode
        /// </summary>
        public void ChangeWiningCode(UnityAction unityAction)
        {
            // Both overloads restart the ten-frame cycle from zero; this one also stores the
            // callback run at its end.
            m_UnityAction = unityAction;
            m_PlayTimes = 0;
            m_State = 1;
        }

        public void ChangeWiningCode()
        {
            m_UnityAction = null;
            m_PlayTimes = 0;
            m_State = 1;
        }

        /// <param name="bActive">
        /// true:  清除 舊 Outline
        /// </param>
        public void ClearAllWiningCodeMark(bool bActive)
        {
            // With false, nothing is cleared.
            if (bActive)
            {
                for (int i = 0; i < m_scriptTableNum.Length; i++)
                {
                    if (m_scriptTableNum[i] != null)
                    {
                        m_scriptTableNum[i].ShowOutline(false);
                    }
                }
            }
        }

        /// <param name="type"> 0: AirPort   1: "水滴"</param>
        public void SetMatch(int index, int type = 0)
        {
            RectTransform AirportStamp = ScratchView._Instance._rfAirportStamp;
            // Outlines the previously matched cell again before moving on, so earlier matches stay
            // marked.
            if (m_CurrentIndex >= 0)
            {
                if (m_CurrentIndex < m_scriptTableNum.Length && m_scriptTableNum[m_CurrentIndex] != null)
                {
                    m_scriptTableNum[m_CurrentIndex].ShowOutline(true);
                }
            }
            // The stamp is used only outside auto spin; its outline then waits for
            // StampAnimationEnd.
            if (AirportStamp != null && !GameMainProcess._Instance._bAutoSpin && index != -1)
            {
                AirportStamp.SetParent(m_scriptTableNum[index].m_rfSelf);
                AirportStamp.anchoredPosition = new Vector3(0f, 0f, 0f);
                AirportStamp.gameObject.SetActive(true);

                ScratchView._Instance._StampAnimationEndCallBack.setEndCallBack(StampAnimationEnd);
            }
            else
            {
                // Without the stamp the outline appears at once; -1 marks nothing.
                if (index != -1)
                    m_scriptTableNum[index].ShowOutline(true);
            }
            // Stored last, so StampAnimationEnd outlines the cell that is now current.
            m_CurrentIndex = index;
        }

        void StampAnimationEnd()
        {
            ScratchView._Instance._rfAirportStamp.gameObject.SetActive(false);
            // A reset during the animation (index -1) still hides the stamp but outlines nothing.
            if (m_CurrentIndex == -1)
                return;

            if (m_CurrentIndex >= 0 && m_CurrentIndex < m_scriptTableNum.Length)
            {
                if (m_scriptTableNum[m_CurrentIndex] != null)
                {
                    m_scriptTableNum[m_CurrentIndex].ShowOutline(true);
                }
            }
        }
    }
}
