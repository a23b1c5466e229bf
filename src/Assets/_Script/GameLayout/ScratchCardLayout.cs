/*
 * Builds the scratch card: Awake clones one prefab per slot at the positions of AllObjectPositons'
 * children, and each button gets GetCode as its callback. When a button is scratched, GetCode asks
 * the delegate set through InitCallBack for the code behind it, and that delegate receives the
 * open-scratch counter by ref. Returned codes are drawn through DisplayOneNumberCode, which sets a
 * button's digits and open state. Lists of codes are drawn in batch either by list position or by
 * each code's own iScratchPos. SetActive resets the counter and the playing flag for a new round
 * and toggles all buttons.
 */
using UnityEngine;

using System.Collections.Generic;
namespace GameService013
{
    public class ScratchCardLayout : MonoBehaviour
    {
        /// <summary>
        /// Receives the scratched button id and the open counter by ref, so the callee can change
        /// it directly; bFinish reports the end of the round, and a null return means there is
        /// nothing to show.
        /// </summary>
        public delegate UserCode OpenOneWiningCode(int index, ref int count , out bool bFinish);

        public GameObject perfabScratch;
        public Transform AllObjectPositons;
        public Transform ScratchArea;


        /// <summary>
        /// Count of buttons built in Awake; m_ScratchBtn is sized by NormalGame.iAllNumScratches,
        /// and SetActive walks that many slots, so every slot must be filled.
        /// </summary>
        private int m_iNumOfAllObjects = 25;
        private ScratchBtn[] m_ScratchBtn = new ScratchBtn[NormalGame.iAllNumScratches];
        private int[] m_iWiningPos = new int[NormalGame.iNumOfWiningCodes];
        private int m_iCurrentOpenScratch;
        
        private bool m_IsPlayingGame = true;
        private Sprite[] m_spriteNumbers;
        public OpenOneWiningCode CB_OpenOneWiningCode;

        public int _iCurrentOpenScratch
        {
            get
            {
                return m_iCurrentOpenScratch;
            }
            set
            {
                m_iCurrentOpenScratch = value;
            }
        }

        // ==============================================================================
        // Unity Methods
        // ==============================================================================
        void Awake()
        {
            // Turns off multi-touch for the whole application, not only for this card.
            Input.multiTouchEnabled = false;
            int count = AllObjectPositons.childCount;

            GameObject obj;
            Transform tra;
            for (int i = 0; i < m_iNumOfAllObjects; i++)
            {
                obj = Instantiate(perfabScratch);
                tra = obj.transform;
                tra.SetParent(ScratchArea);

                tra.localScale = new Vector3(1f, 1f, 1f);
                tra.localEulerAngles = new Vector3(0f, 0f, 0f);
                // Placement comes from the i-th child, so AllObjectPositons needs at least
                // m_iNumOfAllObjects children.
                tra.localPosition = AllObjectPositons.GetChild(i).localPosition;
                tra.name = string.Format("ScratchBtn{0:00}", i);
                m_ScratchBtn[i] = obj.GetComponentInChildren(typeof(ScratchBtn)) as ScratchBtn;
                m_ScratchBtn[i].Init(i, GetCode, this); //callback = getcaode
            }
        }

        void Start()
        {
            int index = 0;
            m_spriteNumbers = SpritePool._Instatnce.SmallNumber;

            for (int i = 0; i < m_iNumOfAllObjects; i++)
            {
                // Alternates colors 0,1,0,1; even i gets 0 and odd i gets 1.
                m_ScratchBtn[i].SetColorIndex(index);
                index = 1 - index;
            }

            // Button 24 would get 0 from the alternation; forcing it to 1 gives the last two
            // buttons (23 and 24) the same color.
            m_ScratchBtn[m_iNumOfAllObjects - 1].SetColorIndex(1);
            _iCurrentOpenScratch = 0;
        }

        /// <summary>
        /// CB_OpenOneWiningCode等於method的跳轉
        /// </summary>
        /// <param name="callBack"></param>
        public void InitCallBack(OpenOneWiningCode callBack)
        {
            CB_OpenOneWiningCode = callBack;
        }

        public void DisplayAllNumberCodes(List<UserCode> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                // Overwrites each entry's position with its list index, so list order decides
                // which button shows which code.
                list[i].iScratchPos = i;
                DisplayOneNumberCode(list[i], false);
            }
        }
      
        /// <summary>
        /// 如果Scratch在鎖定狀態。無刮開狀態，遊戲不進行
        /// </summary>
        /// <param name="userCode"></param>
        /// <param name="bComparsion">
        ///     true 代表 Single Operator(單個運算)
        ///     false代表 Bacth Operator(多個運算)
        /// </param>
        public void DisplayOneNumberCode(UserCode userCode, bool bComparsion = true)
        {

            bool bIsOpened;
            int iPos = userCode.iScratchPos;
            // Digits are assigned before the open state is read, whether or not the button is
            // already open.
            m_ScratchBtn[iPos].SetNumberImgs(userCode.code, m_spriteNumbers);

            bIsOpened = m_ScratchBtn[iPos].IsOpen();

            if (!bIsOpened)
            {
                // -------------------------------------------
                // 如果 Scratch 尚未開啟刮刮卡效果
                // -------------------------------------------
                m_ScratchBtn[iPos].Display();
            }

            // In single mode GeneralCode always gets true; in batch mode it gets whether the
            // button was already open before this call.
            if (bComparsion)
            {
                m_ScratchBtn[iPos].GeneralCode(bComparsion);
            }
            else
            {
                m_ScratchBtn[iPos].GeneralCode(bIsOpened);
            }
        }


        /// <summary>
        /// 顯示已刮開數值，顯示已刮開Scratch
        /// </summary>
        public void AutoDisplayOpenedNumberCode(List<UserCode> list, int length)
        {
            UserCode code = null;
            // The counter is set to length before drawing, so DoesFinishAllScratch reflects the
            // restored progress; entries are placed by their existing iScratchPos, not by list
            // index.
            m_iCurrentOpenScratch = length;
            for (int i = 0; i < length; i++)
            {
                code = list[i];
                DisplayOneNumberCode(code);
            }
        }

        /// <summary>
        /// 是否刮開所有Scratch
        /// </summary>
        public bool DoesFinishAllScratch()
        {
            bool result = false;

            // Done once the counter reaches NormalGame.iNumOfWiningCodes.
            result = _iCurrentOpenScratch >= NormalGame.iNumOfWiningCodes;
            return result;
        }

        public int GetCode(int id)
        {
            // -1 is returned when all scratches are done, when no callback is set, or when the
            // callback returns null.
            int code = -1;

            bool bFinish = false;
            UserCode OneCode = null;

            if (DoesFinishAllScratch())
            {
                return code;
            }

            //CB_OpenOneWiningCode實質為method指向 CurrentGame的OpenOneWiningCode
            if (CB_OpenOneWiningCode != null)
            {
                OneCode = CB_OpenOneWiningCode(id, ref m_iCurrentOpenScratch, out bFinish);

                if (OneCode != null)
                {
                    code = OneCode.code;
                    DisplayOneNumberCode(OneCode);
                    if (bFinish && m_IsPlayingGame)
                    {
                        // Stays false until SetActive starts a new round.
                        m_IsPlayingGame = false;
                    }
                }
            }
            return code;
        }


        public void SetActive(bool bActive)
        {
  
            // Resets round state whether the buttons are being shown or hidden.
            _iCurrentOpenScratch = 0;
            m_IsPlayingGame = true;
            for (int i = 0; i < NormalGame.iAllNumScratches; i++)
            {
                m_ScratchBtn[i].SetActive(bActive);
            }

         
            for (int i = 0; i < NormalGame.iNumOfWiningCodes; i++)
            {
                m_iWiningPos[i] = 0;
            }
        }
    }
}
