/*
 * Holds three Inspector-assigned sprite arrays and exposes each through a read-only property that
 * returns the serialized array itself.
 */
using UnityEngine;

namespace GameService006
{
    public class SpriteGroup : MonoBehaviour
    {
        [SerializeField]
        private Sprite[] m_Sprite;

        public Sprite[] getSprite
        {
            get { return m_Sprite; }
        }

        [SerializeField]
        private Sprite[] m_SprEffect;

        public Sprite[] getSprEffect
        {
            get { return m_SprEffect; }
        }

        [SerializeField]
        private Sprite[] m_SprBonusEffect;

        public Sprite[] getSprBonusEffect
        {
            get { return m_SprBonusEffect; }
        }
    }
}
