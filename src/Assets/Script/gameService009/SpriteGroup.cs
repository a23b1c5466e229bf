/*
 * Holds inspector-assigned sprite arrays for symbols, effects and explosions, plus the
 * m_SprRateNum and m_SprRateX sprites, and exposes each through a read-only property. The
 * properties return the arrays themselves, so callers share and can change the same elements.
 */
using DG.Tweening;
using UnityEngine;

namespace GameService009
{
    public class SpriteGroup : MonoBehaviour
    {
        [SerializeField]
        private Sprite[] m_Sprite;
        [SerializeField]
        private Sprite[] m_SprEffect;
        [SerializeField]
        private Sprite[] m_SprExplosion;
        [SerializeField]
        private Sprite[] m_SprRateNum;
        [SerializeField]
        private Sprite m_SprRateX;

        public Sprite[] getSprite
        {
            get { return m_Sprite; }
        }
        public Sprite[] getSprEffect
        {
            get { return m_SprEffect; }
        }
        public Sprite[] getSprExplosion
        {
            get { return m_SprExplosion; }
        }
        public Sprite[] getSprRateNum
        {
            get { return m_SprRateNum; }
        }
        public Sprite getSprRateX
        {
            get { return m_SprRateX; }
        }
    }
}
