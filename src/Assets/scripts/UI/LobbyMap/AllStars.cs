/*
 * Activates only the animation object at the given index and hides all the others; an index out of
 * range hides them all.
 */
using UnityEngine;

namespace LobbyMap
{
    /// <summary>
    /// 過關星星累積動畫：依得到的星星數播放對應的動畫(第 index 個，0 為一顆星)
    /// </summary>
    public class AllStars : MonoBehaviour
    {
        [SerializeField] private GameObject[] m_aryStarAnimation = new GameObject[0];

        public void AssignStarAnimationByIndex(int index)
        {
            for (int i = 0; i < m_aryStarAnimation.Length; i++)
                m_aryStarAnimation[i].SetActive(i == index);
        }
    }
}
