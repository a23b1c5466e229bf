/*
 * Holds an Inspector-assigned sprite array and returns that same array instance through a
 * read-only property.
 */
using UnityEngine;

namespace GameService017
{
    public class SpriteGroup : MonoBehaviour
    {
        [SerializeField]
        private Sprite[] m_Sprite;

        public Sprite[] getSprite
        {
            get { return m_Sprite; }
        }
    }
}
