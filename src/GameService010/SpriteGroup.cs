/*
 * Holds four inspector-assigned sprite sequences and exposes them read-only. ParticleMoving uses
 * the effect and init-effect sets, choosing looped playback when the init set is empty.
 */
using UnityEngine;

namespace GameService010
{
    public class SpriteGroup : MonoBehaviour
    {
        [SerializeField]
        private Sprite[] m_SprWinEffect;
        [SerializeField]
        private Sprite[] m_SprInitWinEffect;
        [SerializeField]
        private Sprite[] m_SprEffect;
        [SerializeField]
        private Sprite[] m_SprInitEffect;

        public Sprite[] getSprWinEffect { get { return m_SprWinEffect; } }
        public Sprite[] getInitWinEffect { get { return m_SprInitWinEffect; } }
        public Sprite[] getSprEffect { get { return m_SprEffect; } }
        public Sprite[] getInitEffect { get { return m_SprInitEffect; } }
    }
}
