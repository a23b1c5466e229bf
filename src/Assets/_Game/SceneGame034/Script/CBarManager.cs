/*
 * Runs the game's 15 reels on top of the shared Public.CBarManager, relying on its reel list,
 * target lists and start and finish logic. Init collects each reel's slot units and clones a
 * PlayUnit overlay at every slot's position. SetResult then sends each reel its target and gives
 * the matching overlay the same icon. StartRun hides the overlays and staggers the reels; OnStop
 * shows the overlays again and clears the landing counters. SetBarPos must run first, because it
 * also finds the SoundMgr that BarTouchGround uses.
 */
using UnityEngine;
using System.Collections.Generic;
using Public;


namespace GameService006
{
    public class CBarManager : Public.CBarManager
    {
        private SoundMgr m_SoundMgr;

        [SerializeField]
        private GameObject m_pPlayUnit;

        [SerializeField]
        private CBarUnit[] m_AryBarUnit = new CBarUnit[15];

        /// <summary>
        /// AddUnit fills this in slot collection order, one overlay per slot; the fixed length of
        /// 15 matches MAX_UNIT.
        /// </summary>
        private PlayUnit[] m_AryPlayUnit = new PlayUnit[15];

        private float m_fDelay = 0.1f;

        private List<CSlotUnit> m_listSlotUnit = new List<CSlotUnit>();

        private int m_iTouchGroundCount;

        [SerializeField]
        private Vector3 m_BarPos = new Vector3(0, 0, 0);

        public PlayUnit[] AryPlayUnit
        {
            get{ return m_AryPlayUnit; }
        }

        private int[] m_iAryResult;

        static int MAX_UNIT = GameRule.MAX_UNIT;
        static int BAR_COUNT = GameRule.BAR_COUNT;
        static int BAR_UNIT = GameRule.BAR_UNIT;

        public CBarUnit[] AryBarUnit
        {
            get { return m_AryBarUnit; }
        }

        public void SetBarPos()
        {
            transform.localScale = new Vector3(1, 1, 1);
            transform.localPosition = m_BarPos;
            m_SoundMgr = FindObjectOfType(typeof(SoundMgr)) as SoundMgr;
        }

        public void OnStop()
        {
            m_iDoneCount = 0;
            m_iTouchGroundCount = 0;
            setPlayUnitActive(true);
        }

        /// <summary>
        /// With BAR_COUNT 15, landings 10 through 14 each play sound 3, landing 14 also stops the
        /// roll music, and landing 15 plays nothing here.
        /// </summary>
        public void BarTouchGround()
        {
            m_iTouchGroundCount++;
            if (m_iTouchGroundCount >= 10)
            {
                if (m_iTouchGroundCount < BAR_COUNT)
                    m_SoundMgr.PlaySound(3, false, 1f);
            }

            if(m_iTouchGroundCount == (BAR_COUNT - 1))
                m_SoundMgr.PlayRollMusic(false, 0f);
        }

        public void StartRun()
        {
            setPlayUnitActive(false);

            // Reel i waits m_fDelay × i, so with 0.1 the last of 15 reels starts 1.4 seconds after
            // the first.
            for (int i = 0; i < m_listBarUnit.Count; i++)
            {
                m_listBarUnit[i].m_fDelayTime = m_fDelay * i;
            }
            BarStartRun();
        }

        /// <summary>
        /// 撈牌
        /// </summary>
        /// <param name="_iAryResult"></param>
        public void SetResult(int[] _iAryResult)
        {
            m_iAryResult = _iAryResult;

            int iIndex = 0;

            // Reads the result array flat, reel by reel: each reel takes the next Length entries,
            // so with one slot per reel, reel i gets entry i. The array must be at least as long
            // as all slots together, and Init must already have filled the overlays.
            for (int i = 0; i < m_listLineTarget.Count; i++)
            {
                for (int j = 0; j < m_listLineTarget[i].Length; j ++)
                {
                    m_listLineTarget[i][j] = _iAryResult[iIndex];

                    m_AryPlayUnit[iIndex].setIcon(_iAryResult[iIndex]);

                    iIndex++;
                }

                m_listBarUnit[i].setTarget(m_listLineTarget[i]);
            }
        }
        /// <summary>
        /// Returns null until SetResult has run once.
        /// </summary>
        public int[] getResult()
        {
            if (m_iAryResult != null)
            {
                return m_iAryResult;
            }

            return null;
        }

        public void ResetAssign(int[] _iAryTarget)
        {
            int iIndex = 0;

            for (int i = 0; i < m_listLineTarget.Count; i++)
            {
                // Fills each reel's targets from its last slot back; with one slot per reel the
                // order makes no difference.
                for (int j = m_listLineTarget[i].Length - 1; j >= 0; j--)
                {
                    m_listLineTarget[i][j] = _iAryTarget[iIndex];
                    iIndex++;
                }

                m_listBarUnit[i].ResetAssign(m_listLineTarget[i]);
            }
        }

        public void Init()
        {            
            // Must run only once: a second call would add the slots again, and AddUnit would then
            // write past the 15-entry overlay array.
            for (int i = 0; i < m_listBarUnit.Count; i++)
            {
                m_listBarUnit[i].SetTouchGround(BarTouchGround);

                for(int j = 0; j < GameRule.BAR_UNIT; j++)
                {
                    m_listSlotUnit.Add(m_listBarUnit[i].getSlotUnit(j));
                }
            }

            AddUnit();
        }

        private void AddUnit()
        {
            for (int i = 0; i < m_listSlotUnit.Count; i++)
            {
                GameObject _Obj = GameObject.Instantiate(m_pPlayUnit) as GameObject;

                Transform trans = m_listSlotUnit[i].transform;

                // The overlay becomes a sibling of the slot with the same scale and world
                // position, and stays inactive until OnStop turns the overlays on.
                _Obj.transform.SetParent(trans.parent);
                _Obj.transform.localScale = trans.localScale;
                _Obj.transform.position = trans.position;

                m_AryPlayUnit[i] = _Obj.GetComponent<PlayUnit>();

                m_AryPlayUnit[i].setEffect(_Obj.transform);

                _Obj.SetActive(false);
            }

            AddUnitToBar();
        }

        /// <summary>
        /// 將Unit裝到每線行號
        /// </summary>
        private void AddUnitToBar()
        {
            for (int i = 0; i < MAX_UNIT; i++)
            {
                for (int j = 0; j < BAR_UNIT; j++)
                {
                    // Reel i gets overlay i + j, which with BAR_UNIT 1 is overlay i; m_AryBarUnit
                    // must hold MAX_UNIT reels set on the prefab or in the Inspector.
                    m_AryBarUnit[i].setPlayUnit(j, m_AryPlayUnit[i + j]);
                }
            }
        }
        /// <summary>
        /// 換圖後將UnitEnable
        /// </summary>
        private void setPlayUnitActive(bool bEnable)
        {
            for (int i = 0; i < m_listBarUnit.Count; i++)
            {
                // Reel units and overlays are shown oppositely: true hides the reels' own units
                // and shows the overlays, and false does the reverse.
                m_listBarUnit[i].SetUnitEnable(!bEnable);
            }

            for (int i = 0; i < m_AryPlayUnit.Length; i++)
            {
                m_AryPlayUnit[i].gameObject.SetActive(bEnable);
                m_AryPlayUnit[i].setEnable(true);
            }
        }
    }
}
