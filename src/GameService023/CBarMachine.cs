/*
 * Drives a grid of bars with four slots each, 20 cells in all, indexed bar*4+slot, so +1 is the
 * next slot in the same bar and +4 is the same slot on the next bar. It merges a flat 20-cell
 * result of icon numbers into multi-cell icon pieces and turns each piece into a sprite frame
 * number. Each bar then receives target, preceding, following and filler strips, and PlayUnit
 * overlays are set to show the landed icons. Init must run first to build those overlays;
 * SetResult or SetSpecialRun then fills m_NowUnit, which BarTouchGround reuses once per run.
 * onBarStop counts stops until all started bars finish, then shows the overlays and raises
 * m_Finish or m_RunFinish.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameService023
{
    public class CBarMachine : Public.CBarManager
    {
        /// <summary>
        /// Local position applied by SetBarPos, together with a unit scale.
        /// </summary>
        [SerializeField]
        private Vector3 m_BarPos = new Vector3(0f, 0f, 0f);
        /// <summary>
        /// Prefab cloned once per slot by CreatePlayUnit; it must carry a PlayUnit component.
        /// </summary>
        [SerializeField]
        private GameObject m_pPlayUnit;
        /// <summary>
        /// One overlay per grid cell, indexed bar*4+slot like the result arrays; its length is
        /// fixed at 20, and setPlayUnitActive touches every entry, so exactly 20 slots must be
        /// collected.
        /// </summary>
        public PlayUnit[] m_AryPlayUnit;
        /// <summary>
        /// Bar slots in bar-major order, four per bar, so slot s of bar b sits at b*4+s, the same
        /// indexing as the grid.
        /// </summary>
        private List<Public.CSlotUnit> m_SlotUnit = new List<Public.CSlotUnit>();
        private SoundMgr m_SoundMgr;
        /// <summary>
        /// Blur sprite pushed to every bar by SetBarBlurSpr.
        /// </summary>
        [SerializeField]
        private Sprite m_sprBlurAll;
        /// <summary>
        /// Per-bar start stagger: StartRun gives bar n a delay of n times this value.
        /// </summary>
        private float m_fDelay;
        /// <summary>
        /// Raised by onBarStop once a SetResult run has fully stopped.
        /// </summary>
        public event Public.CBarManager.FUNDEF_FinishEvent m_Finish;

        /// <summary>
        /// Raised instead of m_Finish after a SetSpecialRun; ResetFinish drops every subscriber.
        /// </summary>
        public event Public.CBarManager.FUNDEF_FinishEvent m_RunFinish;

        /// <summary>
        /// Offset of each piece size inside an icon's block of 30 frames: size 0 has 1 piece, size
        /// 1 has 4, size 2 has 9 and size 3 has 16, so they start at 0, 1, 5 and 14 and together
        /// fill 30 frames.
        /// </summary>
        private int[] m_AryISizeStart = new int[] { 0, 1, 5, 14 };
        /// <summary>
        /// For sizes 1 to 3, the count of piece indexes outside the bottom row of an n-by-n piece
        /// (n = size+1): 2, 6 and 12. SetPreResult uses it to tell whether a piece still has a row
        /// below; entry 0 is never read there because size 0 is skipped.
        /// </summary>
        private int[] m_AryIIndexCount = new int[] { 1, 2, 6, 12 };
        /// <summary>
        /// Number of bar stops onBarStop waits for before raising a finish event.
        /// </summary>
        private int m_iRunCount;
        /// <summary>
        /// Selects which event onBarStop raises.
        /// </summary>
        private bool m_bSpecialRun;
        /// <summary>
        /// Ensures BarTouchGround builds the following strip only once per run; StartRun and
        /// SetSpecialRun clear it.
        /// </summary>
        private bool m_bSetNext;
        /// <summary>
        /// Piece grid of the current result, kept so BarTouchGround can derive the following strip
        /// from it.
        /// </summary>
        private Unit[] m_NowUnit;
        /// <summary>
        /// Number of random 20-cell grids stacked into each bar's filler strip.
        /// </summary>
        private int iRandomCount = 4;

        public void SetBarBlurSpr()
        {
            for (int i = 0; i < m_listBarUnit.Count; i++)
            {
                m_listBarUnit[i].ChangeBlurSpr(m_sprBlurAll, true);
            }
        }

        /// <summary>
        /// Must run before any result is set, since SetResult and setPlayUnitActive index
        /// m_AryPlayUnit, which only CreatePlayUnit fills.
        /// </summary>
        public void Init()
        {
            SetBarBlurSpr();
            SetBarPos();
            CreatePlayUnit();
        }

        /// <summary>
        /// BarTouchGround plays through this manager, so it has to be set before bars start
        /// landing.
        /// </summary>
        public void SetSoundMgr(SoundMgr _SoundMgr)
        {
            m_SoundMgr = _SoundMgr;
        }

        public void SetBarPos()
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            transform.localPosition = m_BarPos;
        }

        /// <summary>
        /// Registers the landing callback on each bar, collects four slots per bar and lays a
        /// PlayUnit clone over each slot with the same parent, scale and world position, so the
        /// overlay can take the place of the bar's own icon once the reels stop.
        /// </summary>
        public void CreatePlayUnit()
        {
            for (int iBar = 0; iBar < m_listBarUnit.Count; iBar++)
            {
                m_listBarUnit[iBar].SetTouchGround(BarTouchGround);
                m_listBarUnit[iBar].m_bChangeWhenShock = true;
                for (int i = 0; i < 4; i++)
                {
                    m_SlotUnit.Add(m_listBarUnit[iBar].getSlotUnit(i));
                }
            }

            m_AryPlayUnit = new PlayUnit[20];
            // Walking backwards appends lower-index clones later under each parent, so they end up
            // as later siblings.
            for (int i = m_SlotUnit.Count - 1; i >= 0; i--)
            {
                GameObject obj = Instantiate(m_pPlayUnit);
                Transform slot = m_SlotUnit[i].transform;
                obj.transform.SetParent(slot.parent);
                obj.transform.localScale = slot.localScale;
                obj.transform.position = slot.position;
                m_AryPlayUnit[i] = obj.GetComponent<PlayUnit>();
                // Init has to come before setEffect, which uses the effect and background
                // transforms Init looks up.
                m_AryPlayUnit[i].Init();
                m_AryPlayUnit[i].setEffect(obj.transform);
            }
            // Starts with the overlays hidden and the bars' own icons visible.
            setPlayUnitActive(false);
        }

        /// <summary>
        /// Switches between the bars' own icons (b false) and the PlayUnit overlays (b true); this
        /// method never shows both together.
        /// </summary>
        private void setPlayUnitActive(bool b)
        {
            for (int iBar = 0; iBar < m_listBarUnit.Count; iBar++)
            {
                m_listBarUnit[iBar].SetUnitEnable(!b);
            }
            for (int i = 0; i < m_AryPlayUnit.Length; i++)
            {
                m_AryPlayUnit[i].gameObject.SetActive(b);
            }
        }

        public void StartRun()
        {
            // Lets the first landing of this run rebuild the following strip.
            m_bSetNext = false;
            setPlayUnitActive(false);
            for (int iBar = 0; iBar < m_listBarUnit.Count; iBar++)
            {
                // Example: with m_fDelay 0.1, bar 3 waits 0.3; every bar gets the same 1.5 stop
                // time.
                m_listBarUnit[iBar].m_fDelayTime = m_fDelay * iBar;
                m_listBarUnit[iBar].m_fStopTime = 1.5f;
            }
            BarStartRun();
        }

        /// <summary>
        /// Fills m_Unit, which the caller passes as an all-null array of 20, from the flat icon
        /// numbers, cell by cell in ascending order, merging equal neighbours into pieces. A piece
        /// of size s covers (s+1)x(s+1) cells with index dx + dy*(s+1), dx counting bars right and
        /// dy slots down. Example: equal icons at cells 0, 1, 4 and 5 with 8 and 9 different give
        /// size 1 with index 0 at cell 0, 1 at cell 4, 2 at cell 1 and 3 at cell 5.
        /// </summary>
        public void CombineResult(Unit[] m_Unit, int[] _iAryResult)
        {
            int iSet = 0;
            int iIndex = 0;
            for (int i = 0; i < _iAryResult.Length; i++)
            {
                int iNow2 = _iAryResult[i];
                // Only unclaimed cells start a piece; a cell that matches nothing keeps Unit(icon,
                // 0, 0).
                if (m_Unit[i] == null)
                {
                    m_Unit[i] = new Unit(iNow2, 0, 0);

                    // 2x2 test: i%4 at most 2 keeps i+1 in the same bar, and i+4 in range keeps a
                    // next bar on the grid, which also bounds i+5 at 19.
                    if (i + 4 < m_Unit.Length && i % 4 + 1 <= 3 && iNow2 == _iAryResult[i + 4] && iNow2 == _iAryResult[i + 1] && iNow2 == _iAryResult[i + 5])
                    {
                        if (m_Unit[i + 4] == null && m_Unit[i + 1] == null && m_Unit[i + 5] == null)
                        {
                            m_Unit[i] = new Unit(iNow2, 1, 0);
                            m_Unit[i + 4] = new Unit(iNow2, 1, 1);
                            m_Unit[i + 1] = new Unit(iNow2, 1, 2);
                            m_Unit[i + 5] = new Unit(iNow2, 1, 3);

                            // Grows to 3x3 only when i%4 is at most 1 and all five extra cells
                            // match and are unclaimed.
                            if (i + 8 < m_Unit.Length && i % 4 + 2 <= 3 && iNow2 == _iAryResult[i + 8] && iNow2 == _iAryResult[i + 9] && iNow2 == _iAryResult[i + 10] && iNow2 == _iAryResult[i + 2] && iNow2 == _iAryResult[i + 6])
                            {
                                if (m_Unit[i + 8] == null && m_Unit[i + 9] == null && m_Unit[i + 2] == null && m_Unit[i + 6] == null && m_Unit[i + 10] == null)
                                {
                                    // iSet walks offsets 0,1,2, skips 3, then 4,5,6, skips 7, then
                                    // 8,9,10, so k picks the bar and l the slot, giving piece
                                    // index k + l*3.
                                    iSet = 0;
                                    for (int k = 0; k < 3; k++)
                                    {
                                        for (int l = 0; l < 3; l++)
                                        {
                                            iIndex = i + iSet;
                                            if (m_Unit[iIndex] != null)
                                            {
                                                // Cells already set by the 2x2 step are updated in
                                                // place rather than replaced.
                                                m_Unit[iIndex].SetUnit(iNow2, 2, k + l * 3);
                                            }
                                            else
                                            {
                                                m_Unit[iIndex] = new Unit(iNow2, 2, k + l * 3);
                                            }
                                            iSet++;
                                        }
                                        iSet++;
                                    }
                                    // 4x4 needs i%4 == 0 and i+12 in range, so only i of 0 or 4
                                    // qualifies, with all seven new cells matching and unclaimed.
                                    if (i + 12 < m_Unit.Length && i % 4 + 3 <= 3 && iNow2 == _iAryResult[i + 12] && iNow2 == _iAryResult[i + 13] && iNow2 == _iAryResult[i + 14] && iNow2 == _iAryResult[i + 15] && iNow2 == _iAryResult[i + 3] && iNow2 == _iAryResult[i + 7] && iNow2 == _iAryResult[i + 11] && m_Unit[i + 12] == null && m_Unit[i + 13] == null && m_Unit[i + 14] == null && m_Unit[i + 3] == null && m_Unit[i + 7] == null && m_Unit[i + 11] == null && m_Unit[i + 15] == null)
                                    {
                                        iSet = 0;
                                        // Offsets run 0..15 contiguously; j is the bar and m the
                                        // slot, giving index j + m*4.
                                        for (int j = 0; j < 4; j++)
                                        {
                                            for (int m = 0; m < 4; m++)
                                            {
                                                iIndex = i + iSet;
                                                if (m_Unit[iIndex] != null)
                                                {
                                                    m_Unit[iIndex].SetUnit(iNow2, 3, j + m * 4);
                                                }
                                                else
                                                {
                                                    m_Unit[iIndex] = new Unit(iNow2, 3, j + m * 4);
                                                }
                                                iSet++;
                                            }
                                        }
                                    }
                                }
                            }
                            else if (i + 9 < m_Unit.Length && iNow2 == _iAryResult[i + 8] && iNow2 == _iAryResult[i + 9] && m_Unit[i + 8] == null && m_Unit[i + 9] == null)
                            {
                                // A 2-slot by 3-bar match is treated as a 3x3 piece cut by the
                                // grid edge: at slot 2 it takes the top two rows (indexes 0 to 5),
                                // at slot 0 the bottom two (3 to 8); at slot 1 the 2x2 piece
                                // stays.
                                if (i % 4 == 2)
                                {
                                    m_Unit[i] = new Unit(iNow2, 2, 0);
                                    m_Unit[i + 4] = new Unit(iNow2, 2, 1);
                                    m_Unit[i + 8] = new Unit(iNow2, 2, 2);
                                    m_Unit[i + 1] = new Unit(iNow2, 2, 3);
                                    m_Unit[i + 5] = new Unit(iNow2, 2, 4);
                                    m_Unit[i + 9] = new Unit(iNow2, 2, 5);
                                }
                                else if (i % 4 == 0)
                                {
                                    m_Unit[i] = new Unit(iNow2, 2, 3);
                                    m_Unit[i + 4] = new Unit(iNow2, 2, 4);
                                    m_Unit[i + 8] = new Unit(iNow2, 2, 5);
                                    m_Unit[i + 1] = new Unit(iNow2, 2, 6);
                                    m_Unit[i + 5] = new Unit(iNow2, 2, 7);
                                    m_Unit[i + 9] = new Unit(iNow2, 2, 8);
                                }
                            }
                        }
                    }
                    else if (i + 4 < m_Unit.Length && iNow2 == _iAryResult[i + 4] && m_Unit[i + 4] == null)
                    {
                        // A same-slot match on the next bar without a 2x2 is read as a larger
                        // piece cut by the grid edge: at the last slot it takes top-row indexes,
                        // at slot 0 bottom-row ones, each further matching bar rewriting all cells
                        // at the next size. Example: three bars at slot 0 give size 2 indexes 6,
                        // 7, 8. Slots 1 and 2 stay single.
                        if (i % 4 == 3)
                        {
                            m_Unit[i] = new Unit(iNow2, 1, 0);
                            m_Unit[i + 4] = new Unit(iNow2, 1, 1);
                            if (i + 8 < m_Unit.Length && iNow2 == _iAryResult[i + 8])
                            {
                                m_Unit[i] = new Unit(iNow2, 2, 0);
                                m_Unit[i + 4] = new Unit(iNow2, 2, 1);
                                m_Unit[i + 8] = new Unit(iNow2, 2, 2);

                                if (i + 12 < m_Unit.Length && iNow2 == _iAryResult[i + 12])
                                {
                                    m_Unit[i] = new Unit(iNow2, 3, 0);
                                    m_Unit[i + 4] = new Unit(iNow2, 3, 1);
                                    m_Unit[i + 8] = new Unit(iNow2, 3, 2);
                                    m_Unit[i + 12] = new Unit(iNow2, 3, 3);
                                }
                            }
                        }
                        else if (i % 4 == 0)
                        {
                            m_Unit[i] = new Unit(iNow2, 1, 2);
                            m_Unit[i + 4] = new Unit(iNow2, 1, 3);
                            if (i + 8 < m_Unit.Length && iNow2 == _iAryResult[i + 8])
                            {
                                m_Unit[i] = new Unit(iNow2, 2, 6);
                                m_Unit[i + 4] = new Unit(iNow2, 2, 7);
                                m_Unit[i + 8] = new Unit(iNow2, 2, 8);
                                if (i + 12 < m_Unit.Length && iNow2 == _iAryResult[i + 12])
                                {
                                    m_Unit[i] = new Unit(iNow2, 3, 12);
                                    m_Unit[i + 4] = new Unit(iNow2, 3, 13);
                                    m_Unit[i + 8] = new Unit(iNow2, 3, 14);
                                    m_Unit[i + 12] = new Unit(iNow2, 3, 15);
                                }
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Maps a piece to a sprite frame number: each icon owns a block of 30 frames from icon*30,
        /// and size and index pick a frame inside it. Example: icon 2, size 2, index 4 gives 60 + 5
        /// + 4 = 69.
        /// </summary>
        private int getIndex(Unit _Unit)
        {
            int iResult = 0;

            // Icon 7 ignores size: 210 plus the index, so size 1 index 3 gives 213.
            if (_Unit.m_iIcon == 7)
            {

                iResult = _Unit.m_iIcon * 30 + m_AryISizeStart[0] + _Unit.m_iIndex;

            }
            else if (_Unit.m_iIcon == 8)
            {
                // Icon 8's block starts 26 frames lower, at 214: size 1 index 2 gives 214 + 1 + 2
                // = 217.
                iResult = _Unit.m_iIcon * 30 - 4 * 6 - 2 + m_AryISizeStart[_Unit.m_iSize] + _Unit.m_iIndex;
            }
            else
            {
                iResult = _Unit.m_iIcon * 30 + m_AryISizeStart[_Unit.m_iSize] + _Unit.m_iIndex;
            }
            return iResult;
        }

        /// <summary>
        /// Builds the strip passed to setPreTarget: a piece in a bar's last slot that still has
        /// rows below continues into slots 0, 1 and 2 of a fresh grid, one row per slot, and the
        /// rest is random. Example: size 2 index 1 at slot 3 gives index 4 at slot 0 and 7 at slot
        /// 1; 7 is a bottom-row index, so slot 2 is left to SetUnitRandom.
        /// </summary>
        public void SetPreResult(Unit[] m_Unit)
        {
            Unit[] m_PreUnit = new Unit[20];
            // i steps through the last slot of each bar: 3, 7, 11, 15, 19.
            for (int i = 3; i < 20; i += 4)
            {
                if (m_Unit[i].m_iSize > 0 && m_Unit[i].m_iIndex < m_AryIIndexCount[m_Unit[i].m_iSize])
                {
                    // Adding size+1 moves one row down inside the piece.
                    m_PreUnit[i - 3] = new Unit(m_Unit[i].m_iIcon, m_Unit[i].m_iSize, m_Unit[i].m_iIndex + m_Unit[i].m_iSize + 1);

                    if (m_PreUnit[i - 3].m_iIndex < m_AryIIndexCount[m_Unit[i].m_iSize])
                    {
                        m_PreUnit[i - 2] = new Unit(m_PreUnit[i - 3].m_iIcon, m_PreUnit[i - 3].m_iSize, m_PreUnit[i - 3].m_iIndex + m_PreUnit[i - 3].m_iSize + 1);
                        if (m_PreUnit[i - 2].m_iIndex < m_AryIIndexCount[m_Unit[i].m_iSize])
                        {
                            m_PreUnit[i - 1] = new Unit(m_PreUnit[i - 2].m_iIcon, m_PreUnit[i - 2].m_iSize, m_PreUnit[i - 2].m_iIndex + m_PreUnit[i - 2].m_iSize + 1);
                        }
                    }
                }
            }

            // Continued cells are non-null, so SetUnitRandom leaves them and fills only the gaps.
            SetUnitRandom(ref m_PreUnit);
            int index = 0;
            // The line-target lengths have to add up to 20 so that index stays inside the grid.
            for (int iBar = 0; iBar < m_listLineTarget.Count; iBar++)
            {
                int[] array = new int[m_listLineTarget[iBar].Length];
                for (int slot = 0; slot < m_listLineTarget[iBar].Length; slot++)
                {
                    array[slot] = getIndex(m_PreUnit[index]);
                    index++;
                }
                m_listBarUnit[iBar].setPreTarget(array);
            }
        }

        /// <summary>
        /// Fills every null cell of a 20-cell grid with random pieces in ascending order and never
        /// overwrites a non-null cell. A roll of 0..100 picks a size (0-49 size 0, 50-94 size 1,
        /// 95-98 size 2, 99-100 size 3). A roll of 0..50 picks the icon (0-47 a random 0..6, 48
        /// icon 7, 49 icon 8, 50 leaves icon 0).
        /// </summary>
        public void SetUnitRandom(ref Unit[] _Unit)
        {
            for (int i = 0; i < 20; i++)
            {
                if (_Unit[i] == null)
                {

                    /* 沒有連動的icon*/
                    int iRandom = UnityEngine.Random.Range(0, 101);
                    int iAni = 0;
                    if (iRandom < 50)
                    {
                        iAni = 0;
                    }
                    else if (iRandom < 95)
                    {
                        iAni = 1;
                    }
                    else if (iRandom < 99)
                    {
                        iAni = 2;
                    }
                    else if (iRandom < 101)
                    {
                        iAni = 3;
                    }
                    int iIcon = 0;
                    iRandom = UnityEngine.Random.Range(0, 51);
                    if (iRandom < 48)
                    {
                        iIcon = UnityEngine.Random.Range(0, 7);
                    }
                    else if (iRandom < 49)
                    {
                        iIcon = 7;
                    }
                    else if (iRandom < 50)
                    {
                        iIcon = 8;
                    }

                    _Unit[i] = new Unit(iIcon, iAni, 0);
                    int iNow = _Unit[i].m_iIcon;

                    bool m_bNoChange = false;
                    // Icons 7 and 8 are kept only as 2x2 pieces, whatever size was rolled; with no
                    // room they fall through to the reroll below.
                    if (iNow == 7 || iNow == 8)
                    {
                        if (i + 4 < _Unit.Length && i % 4 + 1 <= 3 && _Unit[i + 4] == null && _Unit[i + 1] == null && _Unit[i + 5] == null)
                        {
                            m_bNoChange = true;
                            _Unit[i] = new Unit(iNow, 1, 0);
                            _Unit[i + 4] = new Unit(iNow, 1, 1);
                            _Unit[i + 1] = new Unit(iNow, 1, 2);
                            _Unit[i + 5] = new Unit(iNow, 1, 3);
                        }
                    }
                    else
                    {
                        // Size grows only while each larger square fits and all its cells are
                        // still null, so a rolled size 3 may end as 2x2; size 0 never sets
                        // m_bNoChange.
                        if (_Unit[i].m_iSize > 0)
                        {
                            int size = _Unit[i].m_iSize;
                            if (i + 4 < _Unit.Length && i % 4 + 1 <= 3 && _Unit[i + 4] == null && _Unit[i + 1] == null && _Unit[i + 5] == null)
                            {
                                m_bNoChange = true;
                                _Unit[i] = new Unit(iNow, 1, 0);
                                _Unit[i + 4] = new Unit(iNow, 1, 1);
                                _Unit[i + 1] = new Unit(iNow, 1, 2);
                                _Unit[i + 5] = new Unit(iNow, 1, 3);
                                // 3x3 also needs i%4 at most 1 and a rolled size of at least 2; it
                                // overwrites the 2x2 cells with size 2 indexes.
                                if (i + 8 < _Unit.Length && i % 4 + 2 <= 3 && size > 1 &&
                                    _Unit[i + 8] == null && _Unit[i + 9] == null && _Unit[i + 2] == null && _Unit[i + 6] == null && _Unit[i + 10] == null)
                                {
                                    _Unit[i] = new Unit(iNow, 2, 0);
                                    _Unit[i + 4] = new Unit(iNow, 2, 1);
                                    _Unit[i + 8] = new Unit(iNow, 2, 2);
                                    _Unit[i + 1] = new Unit(iNow, 2, 3);
                                    _Unit[i + 5] = new Unit(iNow, 2, 4);
                                    _Unit[i + 9] = new Unit(iNow, 2, 5);
                                    _Unit[i + 2] = new Unit(iNow, 2, 6);
                                    _Unit[i + 6] = new Unit(iNow, 2, 7);
                                    _Unit[i + 10] = new Unit(iNow, 2, 8);
                                    // 4x4 needs i%4 == 0, i at most 7 and a rolled size 3.
                                    if (i + 12 < _Unit.Length && i % 4 + 3 <= 3 && size > 2 &&
                                        _Unit[i + 12] == null && _Unit[i + 13] == null && _Unit[i + 14] == null && _Unit[i + 3] == null && _Unit[i + 7] == null && _Unit[i + 11] == null && _Unit[i + 15] == null)
                                    {
                                        _Unit[i] = new Unit(iNow, 3, 0);
                                        _Unit[i + 4] = new Unit(iNow, 3, 1);
                                        _Unit[i + 8] = new Unit(iNow, 3, 2);
                                        _Unit[i + 12] = new Unit(iNow, 3, 3);
                                        _Unit[i + 1] = new Unit(iNow, 3, 4);
                                        _Unit[i + 5] = new Unit(iNow, 3, 5);
                                        _Unit[i + 9] = new Unit(iNow, 3, 6);
                                        _Unit[i + 13] = new Unit(iNow, 3, 7);
                                        _Unit[i + 2] = new Unit(iNow, 3, 8);
                                        _Unit[i + 6] = new Unit(iNow, 3, 9);
                                        _Unit[i + 10] = new Unit(iNow, 3, 10);
                                        _Unit[i + 14] = new Unit(iNow, 3, 11);
                                        _Unit[i + 3] = new Unit(iNow, 3, 12);
                                        _Unit[i + 7] = new Unit(iNow, 3, 13);
                                        _Unit[i + 11] = new Unit(iNow, 3, 14);
                                        _Unit[i + 15] = new Unit(iNow, 3, 15);
                                    }
                                }
                            }
                        }
                    }

                    // Any cell not turned into a multi-cell piece becomes a single icon from 0..6,
                    // so this method never leaves a lone icon 7 or 8.
                    if (!m_bNoChange)
                    {
                        _Unit[i] = new Unit(UnityEngine.Random.Range(0, 7), 0, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the strip passed to setNextTarget: a piece in a bar's slot 0 that still has rows
        /// above continues upward into slots 3, 2 and 1 of a fresh grid, and the rest is random.
        /// Example: size 3 index 13 at slot 0 gives 9 at slot 3, 5 at slot 2 and 1 at slot 1. Slot
        /// 0 is never continued here.
        /// </summary>
        public void SetNextResult(Unit[] m_Unit)
        {
            Unit[] m_NextUnit = new Unit[20];
            for (int i = 0; i < 20; i += 4)
            {
                if (m_Unit[i].m_iSize > 0)
                {
                    // An index greater than size means index >= size+1, so the piece is not in its
                    // top row.
                    if (m_Unit[i].m_iIndex - m_Unit[i].m_iSize > 0)
                    {
                        // Subtracting size+1 moves one row up inside the piece.
                        m_NextUnit[i + 3] = new Unit(m_Unit[i].m_iIcon, m_Unit[i].m_iSize, m_Unit[i].m_iIndex - m_Unit[i].m_iSize - 1);

                        if (m_NextUnit[i + 3].m_iIndex - m_Unit[i].m_iSize > 0)
                        {
                            m_NextUnit[i + 2] = new Unit(m_Unit[i].m_iIcon, m_Unit[i].m_iSize, m_NextUnit[i + 3].m_iIndex - m_NextUnit[i + 3].m_iSize - 1);
                            if (m_NextUnit[i + 2].m_iIndex - m_Unit[i].m_iSize > 0)
                            {
                                m_NextUnit[i + 1] = new Unit(m_Unit[i].m_iIcon, m_Unit[i].m_iSize, m_NextUnit[i + 2].m_iIndex - m_NextUnit[i + 2].m_iSize - 1);
                            }
                        }
                    }
                }
            }

            SetUnitRandom(ref m_NextUnit);
            int index = 0;
            for (int iBar = 0; iBar < m_listLineTarget.Count; iBar++)
            {
                int[] array = new int[m_listLineTarget[iBar].Length];
                for (int slot = 0; slot < m_listLineTarget[iBar].Length; slot++)
                {
                    array[slot] = getIndex(m_NextUnit[index]);
                    index++;
                }
                m_listBarUnit[iBar].setNextTarget(array);
            }
        }

        /// <summary>
        /// Makes iRandomCount random grids and gives bar i its own four slots from each grid in
        /// turn, 16 frame numbers for four grids. Only bars 0 to 4 are fed, so at least five bars
        /// must exist. Example: bar 2, grid 1, slot 3 reads m_Region[8 + 20 + 3], which is 31.
        /// </summary>
        public void SetRandomResult()
        {
            Unit[][] m_RandomUnit = new Unit[iRandomCount][];
            int[][] iArray = new int[5][];
            for (int i = 0; i < iRandomCount; i++)
            {
                m_RandomUnit[i] = new Unit[20];
                SetUnitRandom(ref m_RandomUnit[i]);
            }

            // Grids are laid back to back, grid y starting at y*20.
            Unit[] m_Region = new Unit[iRandomCount * 20];
            int index = 0;
            for (int i = 0; i < m_RandomUnit.Length; i++)
            {
                for (int z = 0; z < m_RandomUnit[i].Length; z++)
                {
                    m_Region[index] = m_RandomUnit[i][z];
                    index++;
                }
            }

            for (int i = 0; i < iArray.Length; i++)
            {
                iArray[i] = new int[iRandomCount * 4];
                index = 0;
                for (int y = 0; y < iRandomCount; y++)
                {
                    for (int x = 0; x < 4; x++)
                    {
                        /* 0:第一個region的第一個     20:第二個region的第一個  40:第三個.. */
                        iArray[i][index] = getIndex(m_Region[i * 4 + y * 20 + x]);
                        index++;
                    }
                }
            }

            for (int i = 0; i < iArray.Length; i++)
            {
                m_listBarUnit[i].setRanTarget(iArray[i]);
            }

        }

        /// <summary>
        /// Prepares a normal run for flat result icons laid out as bar*4+slot. It builds the filler
        /// strips, merged pieces and preceding strip, then each bar's target frames and matching
        /// overlay icons. onBarStop then waits for every bar before raising m_Finish.
        /// </summary>
        public void SetResult(int[] _iAryResult)
        {
            m_bSpecialRun = false;
            m_iRunCount = m_listBarUnit.Count;
            SetRandomResult();
            Unit[] m_Unit = new Unit[20];
            CombineResult(m_Unit, _iAryResult);
            // Kept for BarTouchGround, which derives the following strip from it on the first
            // landing.
            m_NowUnit = m_Unit;
            SetPreResult(m_Unit);
            int index = 0;
            for (int iBar = 0; iBar < m_listLineTarget.Count; iBar++)
            {
                for (int slot = 0; slot < m_listLineTarget[iBar].Length; slot++)
                {
                    // The line target holds frame numbers, not icon numbers.
                    m_listLineTarget[iBar][slot] = getIndex(m_Unit[index]);
                    m_AryPlayUnit[index].setIcon(m_Unit[index].m_iIcon, m_Unit[index].m_iSize, m_Unit[index].m_iIndex);
                    index++;
                }
                m_listBarUnit[iBar].setTarget(m_listLineTarget[iBar]);
            }
        }

        /// <summary>
        /// Prepares like SetResult but for a special run: the overlays are hidden at once, each bar
        /// is started through setRun, and onBarStop raises m_RunFinish when done.
        /// </summary>
        public void SetSpecialRun(int[] Target = null, bool _bSpecialDelay = true, float fStopTime = 1.5f)
        {
            m_bSetNext = false;
            // Counted up once per bar below, ending at the number of bars started.
            m_iRunCount = 0;
            m_bSpecialRun = true;
            SetRandomResult();
            Unit[] m_Unit = new Unit[20];
            CombineResult(m_Unit, Target);
            m_NowUnit = m_Unit;
            SetPreResult(m_Unit);
            setPlayUnitActive(false);
            int index = 0;
            for (int iBar = 0; iBar < m_listLineTarget.Count; iBar++)
            {
                for (int slot = 0; slot < m_listLineTarget[iBar].Length; slot++)
                {
                    m_listLineTarget[iBar][slot] = getIndex(m_Unit[index]);
                    m_AryPlayUnit[index].setIcon(m_Unit[index].m_iIcon, m_Unit[index].m_iSize, m_Unit[index].m_iIndex);
                    index++;
                }
                m_iRunCount++;
                m_listBarUnit[iBar].setRun(m_listLineTarget[iBar]);
            }
        }

        /// <summary>
        /// Drops every m_RunFinish subscriber; m_Finish is left as it is.
        /// </summary>
        public void ResetFinish()
        {
            m_RunFinish = null;
        }

        /// <summary>
        /// Registered on every bar in CreatePlayUnit. Only the first landing after StartRun or
        /// SetSpecialRun builds the following strip from m_NowUnit, which SetResult, SetSpecialRun
        /// or ResetAssign must have set; every landing plays the same sound.
        /// </summary>
        private void BarTouchGround()
        {
            if (!m_bSetNext)
            {
                SetNextResult(m_NowUnit);
                m_bSetNext = true;
            }

            m_SoundMgr.PlaySound(3, false, 1f);
        }

        /// <summary>
        /// Returns the 20 current target frame numbers, not icon numbers, with each bar's slots
        /// reversed: bar 0 slot 3 goes to position 0, its slot 0 to position 3, and bar 1 slot 3 to
        /// position 4.
        /// </summary>
        public int[] getNowResult()
        {
            int index = 0;
            int[] iResult = new int[20];
            for (int iBar = 0; iBar < m_listLineTarget.Count; iBar++)
            {
                for (int slot = m_listLineTarget[iBar].Length - 1; slot >= 0; slot--)
                {
                    iResult[index] = m_listLineTarget[iBar][slot];
                    index++;
                }
            }
            return iResult;
        }

        /// <summary>
        /// Rebuilds pieces from icon numbers and reassigns each bar's targets without a run,
        /// refreshing the following strip at once. Slots are filled from last to first, so cell
        /// bar*4 lands in the bar's last slot, the reverse of SetResult; overlay icons are left
        /// unchanged.
        /// </summary>
        public void ResetAssign(int[] _iAryTarget)
        {
            int index = 0;
            Unit[] m_Unit = new Unit[20];
            CombineResult(m_Unit, _iAryTarget);
            m_NowUnit = m_Unit;
            SetNextResult(m_NowUnit);
            for (int iBar = 0; iBar < m_listLineTarget.Count; iBar++)
            {
                for (int slot = m_listLineTarget[iBar].Length - 1; slot >= 0; slot--)
                {
                    m_listLineTarget[iBar][slot] = getIndex(m_Unit[index]);
                    index++;
                }
                m_listBarUnit[iBar].ResetAssign(m_listLineTarget[iBar]);
            }
        }

        /// <summary>
        /// Called on each bar stop. m_iDoneCount counts up to m_iRunCount, then is reset for the
        /// next run, the overlays are shown and the event matching the run type is raised; an event
        /// without subscribers is skipped.
        /// </summary>
        public override void onBarStop()
        {
            m_iDoneCount++;
            if (m_iDoneCount == m_iRunCount)
            {
                m_iDoneCount = 0;
                setPlayUnitActive(true);
                if (m_bSpecialRun)
                {
                    if (m_RunFinish != null)
                        m_RunFinish();
                }
                else
                {
                    if (m_Finish != null)
                        m_Finish();
                }
            }
        }

        /// <summary>
        /// Shows the overlays without touching the stop count or raising any event.
        /// </summary>
        public void Onstop()
        {
            setPlayUnitActive(true);
        }
    }
}
