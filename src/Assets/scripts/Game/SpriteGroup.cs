/*
 * Looks up slot-symbol sprites by icon, size and frame index from arrays assigned in the
 * Inspector. getSprGroup maps an icon number to its sprite array. getSprIcon uses that array for a
 * bounds check, then offsets into it by size. Icon 0 is the wild, icons 1–6 map to m_SprIcon_00 to
 * m_SprIcon_05, 7 is bonus and 8 is free game.
 */
using UnityEngine;

namespace GameService023
{
    public class SpriteGroup : MonoBehaviour
    {
        [SerializeField]
        Sprite[] m_SprIcon_00;
        [SerializeField]
        Sprite[] m_SprIcon_01;
        [SerializeField]
        Sprite[] m_SprIcon_02;
        [SerializeField]
        Sprite[] m_SprIcon_03;
        [SerializeField]
        Sprite[] m_SprIcon_04;
        [SerializeField]
        Sprite[] m_SprIcon_05;
        [SerializeField]
        Sprite[] m_SprIcon_Wild;
        [SerializeField]
        Sprite[] m_SprIcon_Bonus;
        [SerializeField]
        Sprite[] m_SprIcon_FreeGame;

        [SerializeField]
        Sprite[] m_SprFrameEffect;
        [SerializeField]
        Sprite[] m_SprFreeAni;

        Sprite m_SprIcon;
        Sprite[] m_SpriteGroup;
        /// <summary>
        /// Start offset of each size's frames within one icon array, indexed by size 0–3, so size 1
        /// frames begin at element 1 and size 3 frames at element 14.
        /// </summary>
        int[] m_AryISizeStart = { 0, 1, 5, 14 };

        /// <summary>
        /// Returns null when any check fails. For example, icon 3, size 2, index 3 reads
        /// m_SprIcon_02[5 + 3], which is element 8.
        /// </summary>
        public Sprite getSprIcon(int _iIcon, int _iSize, int _iIndex)
        {
            m_SprIcon = null;

            // _iIndex is checked against the whole array's length, not against the frame count of
            // the chosen size.
            if (_iIcon >= 0 && _iIcon < 9 && _iSize < 4 && _iIndex >= 0 && _iIndex < getSprGroup(_iIcon).Length)
            {
                switch (_iIcon)
                {
                    case 0:
                        m_SprIcon = m_SprIcon_Wild[m_AryISizeStart[_iSize] + _iIndex];
                        break;

                    case 1:
                        m_SprIcon = m_SprIcon_00[m_AryISizeStart[_iSize] + _iIndex];
                        break;

                    case 2:
                        m_SprIcon = m_SprIcon_01[m_AryISizeStart[_iSize] + _iIndex];
                        break;

                    case 3:
                        m_SprIcon = m_SprIcon_02[m_AryISizeStart[_iSize] + _iIndex];
                        break;

                    case 4:
                        m_SprIcon = m_SprIcon_03[m_AryISizeStart[_iSize] + _iIndex];
                        break;

                    case 5:
                        m_SprIcon = m_SprIcon_04[m_AryISizeStart[_iSize] + _iIndex];
                        break;

                    case 6:
                        m_SprIcon = m_SprIcon_05[m_AryISizeStart[_iSize] + _iIndex];
                        break;

                    case 7:
                        // The bonus icon ignores _iSize and reads _iIndex directly.
                        m_SprIcon = m_SprIcon_Bonus[_iIndex];
                        break;

                    case 8:
                        m_SprIcon = m_SprIcon_FreeGame[m_AryISizeStart[_iSize] + _iIndex];
                        break;
                }
            }

            return m_SprIcon;
        }

        /// <summary>
        /// The result is kept in a field, so an icon outside 0–8 returns whatever group the
        /// previous call chose, or null before any valid call.
        /// </summary>
        public Sprite[] getSprGroup(int _iIcon)
        {
            switch (_iIcon)
            {
                case 0:
                    m_SpriteGroup = m_SprIcon_Wild;
                    break;

                case 1:
                    m_SpriteGroup = m_SprIcon_00;
                    break;

                case 2:
                    m_SpriteGroup = m_SprIcon_01;
                    break;

                case 3:
                    m_SpriteGroup = m_SprIcon_02;
                    break;

                case 4:
                    m_SpriteGroup = m_SprIcon_03;
                    break;

                case 5:
                    m_SpriteGroup = m_SprIcon_04;
                    break;

                case 6:
                    m_SpriteGroup = m_SprIcon_05;
                    break;

                case 7:
                    m_SpriteGroup = m_SprIcon_Bonus;
                    break;

                case 8:
                    m_SpriteGroup = m_SprIcon_FreeGame;
                    break;
            }

            return m_SpriteGroup;
        }

        public Sprite[] getSprFrameEffect
        {
            get
            {
                return m_SprFrameEffect;
            }

        }

        public Sprite[] getSprFreeAni
        {
            get
            {
                return m_SprFreeAni;
            }

        }
    }
}
