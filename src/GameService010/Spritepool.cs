/*
 * Lazily found singleton that turns its inspector list of named sprite arrays into a dictionary
 * keyed by name when it wakes.
 */
using UnityEngine;
using System.Collections.Generic;
namespace GameService010
{
    public class SpritePool : MonoBehaviour
    {
        private static SpritePool _instance;

        [System.Serializable]
        public struct sSpriteMgr
        {
            public string m_SpriteName;
            public Sprite[] m_TargerSprite;
        }
        public sSpriteMgr[] m_sSpriteMgr;

        public Dictionary<string, Sprite[]> m_SpriteDic = new Dictionary<string, Sprite[]>();

        public static SpritePool Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType(typeof(SpritePool)) as SpritePool;
                }

                return _instance;
            }
        }

        void Awake()
        {

            // Dictionary.Add throws on a duplicate or null name, so each m_SpriteName must be set
            // and unique; lookups made before Awake see an empty dictionary.
            for (int i = 0; i < m_sSpriteMgr.Length; i++)
            {
                m_SpriteDic.Add(m_sSpriteMgr[i].m_SpriteName, m_sSpriteMgr[i].m_TargerSprite);
            }
        }

        void OnDestroy()
        {
            // Cleared so Instance searches the scene again after this object is destroyed.
            _instance = null;
        }
    }
}
