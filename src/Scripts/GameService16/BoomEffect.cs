/*
 * Plays a one-shot frame animation on an Image, using the sprite list of a SpriteGroup that is
 * found under the GameService16Main canvas when not assigned. PlayBoom activates the object and
 * enters BOOM; Update then steps through the frames and hides the object once the list runs out.
 */
namespace GameService016{
    using UnityEngine;
    using UnityEngine.UI;

    public class BoomEffect : MonoBehaviour {
        enum ESTATE { IDLE = 0, BOOM, }
        [SerializeField]
        Image m_Boom;

        [SerializeField]
        SpriteGroup m_SpriteGroup;

        int m_iIndex;
        int m_iLength;
        float m_fTimer;
        float m_fFPS;
        ESTATE m_eState;

        void Awake() {
            Transform _parent = GameObject.Find("GameService16Main/Canvas").transform;
            if (m_SpriteGroup == null) {
                m_SpriteGroup =_parent.Find("SpriteGroup").GetComponent<SpriteGroup>();
            }
            if (m_SpriteGroup.m_Boom != null) {
                m_iLength = m_SpriteGroup.m_Boom.Length;
            } else {
                m_iLength = 0;
            }
        }

        void Update() {
            switch (m_eState) {
                case ESTATE.IDLE:
                    gameObject.SetActive(false);
                    break;
                case ESTATE.BOOM:
                    PlayBommAni();
                    break;
            }
        }

        /// <summary>
        /// _fps is the number of seconds between frames, since PlayBommAni compares the summed
        /// deltaTime against it. Activating the object is required because Update does not run on
        /// an inactive object.
        /// </summary>
        public void PlayBoom(float _fps) {
            m_fFPS = _fps;
            gameObject.SetActive(true);
            m_eState = ESTATE.BOOM;
        }

        void PlayBommAni() {
            if (m_fTimer < m_fFPS) {
                m_fTimer += Time.deltaTime;
            } else {
                m_iIndex++;
                m_fTimer = 0f;
                // The first advance shows element 1. After the last element the index rewinds to
                // 0, and the next Update deactivates the object.
                if (m_iLength > 0 && m_iIndex < m_iLength) {
                    m_Boom.sprite = m_SpriteGroup.m_Boom[m_iIndex];
                } else {
                    m_iIndex = 0;
                    m_eState = ESTATE.IDLE;
                }
            }
        }
    }
}
