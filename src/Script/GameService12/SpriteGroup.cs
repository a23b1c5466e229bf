/*
 * Exposes seven Inspector-assigned sprite arrays, each through its own read-only getter that
 * returns the same array instance. Changing an element of a returned array therefore changes it
 * for every caller.
 */
using UnityEngine;

namespace GameService012
{
    public class SpriteGroup : MonoBehaviour
    {
        [SerializeField]
        private Sprite[] m_Sprite;
        [SerializeField]
        private Sprite[] m_SprIcon_00;
        [SerializeField]
        private Sprite[] m_SprIcon_01;
        [SerializeField]
        private Sprite[] m_SprIcon_02;
        [SerializeField]
        private Sprite[] m_SprIcon_03;
        /// <summary>
        /// Icon sets exist only for 00 to 03 and 09; other symbol numbers have no set here.
        /// </summary>
        [SerializeField]
        private Sprite[] m_SprIcon_09;
        [SerializeField]
        private Sprite[] m_SprFrameEffect;

        public Sprite[] getSprite
        {
            get { return m_Sprite; }
        }

        public Sprite[] getSprIcon_00
        {
            get { return m_SprIcon_00; }
        }

        public Sprite[] getSprIcon_01
        {
            get { return m_SprIcon_01; }
        }

        public Sprite[] getSprIcon_02
        {
            get { return m_SprIcon_02; }
        }

        public Sprite[] getSprIcon_03
        {
            get { return m_SprIcon_03; }
        }

        public Sprite[] getSprIcon_09
        {
            get { return m_SprIcon_09; }
        }

        public Sprite[] getSprFrameEffect
        {
            get { return m_SprFrameEffect; }
        }
    }
}
