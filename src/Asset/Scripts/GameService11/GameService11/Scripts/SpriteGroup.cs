/*
 * Holds four sprite arrays assigned in the inspector and exposes them read-only. PlayUnit finds
 * this component by type and takes icons, the opening and looping effect frames, and the explosion
 * frames from it.
 */
using UnityEngine;

namespace GameService011
{
    public class SpriteGroup : MonoBehaviour
    {
        [SerializeField]
        private Sprite[] m_Sprite = null;
        [SerializeField]
        private Sprite[] m_SprInitEffect = null;
        [SerializeField]
        private Sprite[] m_SprEffect = null;
        [SerializeField]
        private Sprite[] m_SprExplosion = null;

        public Sprite[] getSprite
        {
            get { return m_Sprite; }
        }

        public Sprite[] getInitEffect
        {
            get { return m_SprInitEffect; }
        }

        public Sprite[] getSprEffect
        {
            get { return m_SprEffect; }
        }

        public Sprite[] getSprExplosion
        {
            get { return m_SprExplosion; }
        }
    }
}
