/*
 * Holds the sprite arrays assigned in the Inspector. The getters return the arrays themselves
 * rather than copies. PlayUnit finds this component with FindObjectOfType, picks icons from
 * getSprite by index and uses the effect, explosion and wave arrays for its animations.
 */
using UnityEngine;

namespace GameService018
{
    public class SpriteGroup : MonoBehaviour
    {
        [SerializeField]
        private Sprite[] m_Sprite;
        [SerializeField]
        private Sprite[] m_SprEffect;
        [SerializeField]
        private Sprite[] m_SprLight;
        [SerializeField]
        private Sprite[] m_SprExplosion;
        [SerializeField]
        private Sprite[] m_SprWave;

        public Sprite[] getSprite { get { return m_Sprite; } }

        public Sprite[] getSprEffect { get { return m_SprEffect; } }

        public Sprite[] getSprLight { get { return m_SprLight; } }

        public Sprite[] getSprExplosion { get { return m_SprExplosion; } }

        public Sprite[] getSprWave { get { return m_SprWave; } }
    }
}
