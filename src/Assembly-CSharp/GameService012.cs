/*
 * Holds sprite sets assigned in the inspector and exposes them read-only: icon sprites indexed by
 * icon number, and frame sequences for the win effect, the explosion and the freeze, which
 * PlayUnit plays through SpriteAnim. PlayUnit falls back to the first instance in the scene when
 * none is assigned.
 */
namespace GameService007
{
    using UnityEngine;

    public class SpriteGroup : MonoBehaviour
    {
        // Fields
        [SerializeField]
        private Sprite[] m_Sprite;
        [SerializeField]
        private Sprite[] m_SprEffect;
        [SerializeField]
        private Sprite[] m_SprExplosion;
        [SerializeField]
        private Sprite[] m_SprFreeze;

        // Properties
        public Sprite[] getSprEffect
        {
            get
            {
                return this.m_SprEffect;
            }
        }

        public Sprite[] getSprExplosion
        {
            get
            {
                return this.m_SprExplosion;
            }
        }

        public Sprite[] getSprFreeze
        {
            get
            {
                return this.m_SprFreeze;
            }
        }

        public Sprite[] getSprite
        {
            get
            {
                return this.m_Sprite;
            }
        }
    }
}
