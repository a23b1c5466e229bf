/*
 * Holds the reel icon sprites. getIcon returns null for index 0 or any index out of range, and
 * random icons come only from index 1 to the last.
 */
using UnityEngine;

namespace GameService004
{
    public class CSlotIcon : MonoBehaviour
    {
        [SerializeField] private Sprite[] m_SlotIcon;


        public Sprite getIcon(int _iIconIndex)
        {
            Sprite sprIcon = null;
            if (0 < _iIconIndex && m_SlotIcon.Length > _iIconIndex)
            {
                sprIcon = m_SlotIcon[_iIconIndex];
            }

            return sprIcon;
        }

        public Sprite getRadomIcon()
        {
            return m_SlotIcon[Random.Range(1, m_SlotIcon.Length)];
        }
    }
}
