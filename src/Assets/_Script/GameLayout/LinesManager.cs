/*
 * Tracks which cells of a 3x3 grid have been revealed and detects finished lines: the three rows,
 * three columns and two diagonals. Each CheckLine call marks one cell and tests only the lines
 * that pass through it. For each finished line it shows the matching line object, increments a
 * counter and sets that line's bit in a byte mask. Callers read the results through
 * GetMatchLineCount and GetLineState. Clear, which Start also runs, hides every line and resets
 * the cell flags, the counter and the mask.
 */
using UnityEngine;

namespace GameService013
{
    public class LinesManager : MonoBehaviour
    {
        private static LinesManager m_Instance = null;
        /// <summary>
        /// Singleton access only; the instance is assigned in Awake, so it is null until that has
        /// run.
        /// </summary>
        public static LinesManager _Instance
        {
            get
            {
                return m_Instance;
            }
        }

        /// <summary>
        /// Line slots used by CheckLine: 0-2 are rows, 3-5 are columns, 6 is the 0-4-8 diagonal and
        /// 7 is the 2-4-6 diagonal; bit n of m_LineState corresponds to m_lines[n].
        /// </summary>
        public GameObject[] m_lines = new GameObject[8];
        /// <summary>
        /// One flag per cell, set to 1 once revealed; CheckLine reads cells in row-major order,
        /// with 0-2 as the top row and 6-8 as the bottom row.
        /// </summary>
        int[] m_iWiningPos = new int[(int)NormalGame.iNumOfWiningCodes];
        int m_MatchLinesCount;
        /// <summary>
        /// Bitmask of finished lines, using the same bit numbering as the m_lines slots.
        /// </summary>
        byte m_LineState;
   

        void Awake()
        {
            m_Instance = this;
        }

        void Start()
        {
            // Hides every line at startup, so every m_lines slot must be assigned or Clear throws.
            Clear();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="index"> lines索引</param>
        public void DrawLine(int index)
        {
            // index must be a valid m_lines slot, 0-7 as CheckLine uses it.
            m_lines[index].SetActive(true);
        }

        public void Clear()
        {
            for (int i = 0; i < m_lines.Length; i++)
            {
                m_lines[i].SetActive(false);
            }
            for (int j = 0; j < (int)NormalGame.iNumOfWiningCodes; j++)
            {
                m_iWiningPos[j] = 0;
            }

            m_MatchLinesCount = 0;
            m_LineState = 0;
        }

        public int GetMatchLineCount()
        {
            return m_MatchLinesCount;
        }

        public byte GetLineState()
        {
            return m_LineState;
        }

        /// <summary>
        /// 以刮開Btn的編號依序檢查符合Lines
        /// </summary>
        /// <param name="pos"> index (0 ~ 8)  </param>
        /// <param name="CantConstructLines"> 特殊狀態無Lines </param>
        public void CheckLine(int pos, bool CantConstructLines)
        {
            // Flags only ever go from 0 to 1, so a line is finished exactly on the call that
            // reveals its last cell. The counter is incremented without checking m_LineState, so
            // passing the same pos twice counts its finished lines again.
            byte oneMatchLine = 0;
            // The cell is marked even in the special state, so later calls can still finish lines
            // that include it.
            m_iWiningPos[pos] = 1;

            // ------------------------
            //   特殊狀態 無Lines
            // ------------------------
            if (CantConstructLines)
                return;

            // ------------------------
            //  一般狀態 有Lines對應（1~8）
            // ------------------------
            int col = pos % 2;  // mod 2  假如 8 mod 2 == 0
            int x;

            // --------------------------------------------
            //  橫-->依序檢查符合哪一排（Row 橫）
            // --------------------------------------------
            x = pos / 3;   // 假如 8 / 3 == 2
            // Row test, e.g. pos 8 gives x = 2, so cells 6, 7 and 8 are checked and a match sets
            // bit 1<<2 = 4.
            int StartLuckNumbIndex = x * 3;  // 假如 2 * 3 = 6
            bool matchAll = true;

            for (int i = StartLuckNumbIndex; i < StartLuckNumbIndex + 3; i++)
            {
                if (m_iWiningPos[i] == 0)
                {
                    matchAll = false;
                    break;
                }
            }

            if (matchAll)
            {
                DrawLine(x);
                m_MatchLinesCount++;
                oneMatchLine = (byte)(1 << x);
                m_LineState |= oneMatchLine;
            }

            // --------------------------------------------
            //  斜-->左上-右下/左下-右上（Diagonal 斜）
            // --------------------------------------------
            matchAll = true;

            int row;
            // Only the even cells 0, 2, 4, 6 and 8 lie on a diagonal. pos % 4 splits them: 0, 4
            // and 8 give 0 and belong to the main diagonal, while 2 and 6 give 2 and belong to the
            // other one. The centre cell 4 gets direction 3, which has both bits set, so both
            // diagonals are checked.
            if (col == 0) //(偶數)
            {
                row = pos % 4; //左上到右下:偶數index為0，奇數index為2 , 假如pos==8(row=0)，行0
                int direction=0;
                if (row == 0)//偶數index為0，第一行確定是左上到右下
                {
                    if (pos == 4)//剛好是方塊正中心為4，是左上到右下
                    {
                        direction = 3;
                    }
                    else
                    {
                        direction = 1;
                    }
                }
                else
                {
                    direction = 2;
                }

                //-----------------------------
                //左上到右下==> 檢查 0、4、8
                //-----------------------------
                if ((direction & 1)>0)
                {
                    matchAll = true;
                    // Steps of 4 visit cells 0, 4 and 8.
                    for (int idx = 0; idx < 9; idx = idx + 4)
                    {
                        if (m_iWiningPos[idx] == 0)
                        {
                            matchAll = false;
                            break;
                        }
                    }

                    if (matchAll)
                    {
                        DrawLine(6);
                        m_MatchLinesCount++;
                        m_LineState |= 64;     //左上角到右下=>線順序為第7(2^6)
                    }
                }

                //-----------------------------
                //右上到左下==> 檢查 2、4、6
                //-----------------------------
                if ((direction&2)>0)
                {
                    matchAll = true;
                    // Steps of 2 from 2 to 6 visit cells 2, 4 and 6.
                    for (int idx = 2; idx <= 6; idx = idx + 2)
                    {
                        if (m_iWiningPos[idx] == 0)
                        {
                            matchAll = false;
                            break;
                        }
                    }

                    if (matchAll)
                    {
                        DrawLine(7);
                        m_MatchLinesCount++;
                        m_LineState |= 128;   //右上角到左下=>線順序為第8(2^7)
                    }
                }
            }

            // --------------------------------------------
            //  右-->直（Colomn 直）
            // --------------------------------------------
            int StartPos;
            int MaxPos;
            x = pos % 3;
            switch (x)
            {
                case 0:
                    StartPos = 0;
                    MaxPos = 6;
                    break;
                case 1:
                    StartPos = 1;
                    MaxPos = 7;
                    break;
                case 2:
                    StartPos = 2;
                    MaxPos = 8;
                    break;
                // pos % 3 is negative only for a negative pos, which would already have failed
                // when indexing m_iWiningPos.
                default:  //不應該執行到這裡
                    StartPos = 0;
                    MaxPos = 0;
                    break;
            }

            matchAll = true;

            for (int index = StartPos; index <= MaxPos; index = index + 3)
            {
                if (m_iWiningPos[index] == 0)
                {
                    matchAll = false;
                    break;
                }
            }

            if (matchAll)
            {
                int idx = 3 + x;        //offset 3
                oneMatchLine = (byte)(1 << idx);
                DrawLine(idx);
                m_MatchLinesCount++;
                m_LineState |= oneMatchLine;
            }
        }

        void OnDestory()
        {
            m_Instance = null;
        }
    }
}
