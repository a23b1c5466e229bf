/*
 * Holds the reward-line sprites set in the inspector and returns one by index, or null for any
 * index outside the array.
 */
using UnityEngine;

namespace GameService004
{
    public class CLineSpriteMgr : MonoBehaviour
    {
        [SerializeField] private Sprite[] m_sprAryRewardLine;

        public Sprite getRewardLine(int _iLineIndex)
        {
            Sprite sprLine = null;
            if (0 <= _iLineIndex && m_sprAryRewardLine.Length > _iLineIndex)
            {
                sprLine = m_sprAryRewardLine[_iLineIndex];
            }
            return sprLine;
        }
    }   	
}
