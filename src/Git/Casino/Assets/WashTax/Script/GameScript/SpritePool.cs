/*
 * Holds the symbol sprite sets configured in the Inspector plus the two wild sprite arrays. On
 * first access through Instance it builds a name-to-array dictionary that SlotUnit reads.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameService003
{
    public class SpritePool : MonoBehaviour
    {
        [System.Serializable]
        public struct sSpriteMgr
        {
            public string m_SpriteName;
            public Sprite[] m_TargerSprite;
        }

        static SpritePool _instance;
        public static SpritePool Instance
        {
            get
            {
                // A SpritePool must be in the scene on first access; init runs only here, so the
                // dictionary is built once per found instance.
                if (_instance == null)
                {
                    _instance = FindObjectOfType(typeof(SpritePool)) as SpritePool;
                    _instance.init();
                }
                return _instance;
            }
        }

        public sSpriteMgr[] m_sSpriteMgr;
        public Sprite[] m_spriteWild;
        public Sprite[] m_spriteWild2;
        public Dictionary<string, Sprite[]> m_SpriteDic = new Dictionary<string, Sprite[]>();
        public void init()
        {
            for (int i = 0; i < m_sSpriteMgr.Length; i++)
            {
                // Dictionary.Add throws on a repeated key, so each m_SpriteName must be unique.
                m_SpriteDic.Add(m_sSpriteMgr[i].m_SpriteName, m_sSpriteMgr[i].m_TargerSprite);
            }
        }

        void OnDestroy()
        {
            m_SpriteDic = null;
            _instance = null;
        }
    }
}
