/*
 * Holds this game's background, foreground, icon sprites and sounds, and exposes the component in
 * the scene through a static instance that is found on first use.
 */
using UnityEngine;

namespace GameService015
{
	/// <summary>
	/// Game service15 resource mgr.
	/// </summary>
    public class CGameService15ResourceMgr : MonoBehaviour
    {
		/// <summary>
		/// 背景圖片。
		/// </summary>
		public Sprite m_sprBG = null;
		/// <summary>
		/// 上層圖片。
		/// </summary>
		public Sprite m_sprFG = null;
		/// <summary>
		/// Icon圖組。
		/// </summary>
		public Sprite[] m_sprAryIcon = null;
		/// <summary>
		/// 聲音組。
		/// </summary>
		public AudioClip[] m_acArySound = null;

        private static CGameService15ResourceMgr m_Instance = null;

        public static CGameService15ResourceMgr Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    // The scene is searched only while nothing is cached; if no component exists,
                    // the result is null and the next access searches again.
                    m_Instance = FindObjectOfType(typeof(CGameService15ResourceMgr)) as CGameService15ResourceMgr;
                }

                return m_Instance;
            }
        }

        void OnDestroy()
        {
            // Clearing the cache makes the next access search again instead of returning the
            // destroyed component.
            m_Instance = null;
        }
    }
}
