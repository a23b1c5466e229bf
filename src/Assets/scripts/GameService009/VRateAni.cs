/*
 * Lazily created single instance that plays rate animations on the play units at GameRule's line
 * heads. Initial must run first: it stores the units and line heads and hashes the three animator
 * state names. VAniMgr calls WinRate as win animations start, FateRate when they end, and ShowRate
 * when another step follows.
 */
using UnityEngine;

namespace GameService009
{
    public class VRateAni
    {
        private PlayUnit[] m_AryPlayUnit;

        private int m_iShowID;

        private int m_iFadeID;

        private int m_iJumpID;

        private int[] m_LineHead;

        private static VRateAni _instance = null;

        private VRateAni()
        {
        }

        public static VRateAni GetInstance
        {
            get
            {
                if (VRateAni._instance == null)
                {
                    VRateAni._instance = new VRateAni();
                }
                return VRateAni._instance;
            }
        }

        public void Initial(PlayUnit[] _AryPlayUnit)
        {
            this.m_AryPlayUnit = _AryPlayUnit;
            this.m_LineHead = GameRule.Instance.m_LineHead;
            // Only the first half of the line heads is repositioned, using integer division; with
            // 5 heads, indexes 0 and 1 are moved and the middle one is left out.
            for (int i = 0; i < this.m_LineHead.Length / 2; i++)
            {
                this.m_AryPlayUnit[this.m_LineHead[i]].SetRatePos();
            }
            this.m_iShowID = Animator.StringToHash("Appear");
            this.m_iFadeID = Animator.StringToHash("Disappear");
            this.m_iJumpID = Animator.StringToHash("Winning");
        }

        public void ShowRate()
        {
            for (int i = 0; i < this.m_LineHead.Length; i++)
            {
                this.m_AryPlayUnit[this.m_LineHead[i]].ShowRate(this.m_iShowID);
            }
        }

        public void FateRate()
        {
            for (int i = 0; i < this.m_LineHead.Length; i++)
            {
                this.m_AryPlayUnit[this.m_LineHead[i]].FateRate(this.m_iFadeID);
            }
        }

        public void WinRate()
        {
            for (int i = 0; i < this.m_LineHead.Length; i++)
            {
                this.m_AryPlayUnit[this.m_LineHead[i]].JumpRate(this.m_iJumpID);
            }
        }
    }
}
