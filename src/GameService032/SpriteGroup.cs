/*
 * Holds three sprite arrays set in the Unity inspector and exposes them through read-only
 * properties that return the arrays themselves, so callers share the elements and can change them.
 */
using UnityEngine;
using Utility;

namespace GameService032
{
	public class SpriteGroup : MonoBehaviour {
		[SerializeField]
		private Sprite[] m_Sprite;
		[SerializeField]
        private Sprite[] m_SprSquareEffect;
		[SerializeField]
        private Sprite[] m_SprNumEffect;

        public Sprite[] getSprite
        {
            get{return m_Sprite;}
        }

        public Sprite[] getSprSquareEffect{get{return m_SprSquareEffect;}}

        public Sprite[] getSprNumEffect { get { return m_SprNumEffect; } }
	}
}
