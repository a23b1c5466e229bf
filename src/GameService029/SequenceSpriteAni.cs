/*
 * Flips an Image through a sprite array on a coroutine, one frame every m_fUpdateTime seconds,
 * optionally looping and optionally cut off after a set duration. playSequenceSpriteAni starts a
 * run and stopAni ends it early. Every finish goes through doCallBack, which hides the object and
 * then invokes the end callback. m_bActive, shared by the starter and the coroutine, decides
 * whether a request starts a run or finishes at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
namespace GameService029
{
    public class SequenceSpriteAni : MonoBehaviour
    {
        [SerializeField]
        Image m_imgTarget;
        [SerializeField]
        Sprite[] m_sprSequence;
        [SerializeField]
        bool m_bLoop;
        public delegate void SequenceSpriteAniEndCallback();
        [SerializeField]
        float m_fUpdateTime = 0.02f;
        float m_fDurationTime = 1;

        int m_iSpriteIndex;
        float m_fAniTime;
        bool m_bActive;
        IEnumerator m_ieSpriteAni;

        SequenceSpriteAniEndCallback m_aniEndCallBack;

        void Awake()
        {
            m_ieSpriteAni = PlayAnimation();
        }

        /// <summary>
        /// A duration of 0 or less means no time limit. If a run is already active nothing
        /// restarts: the object is hidden and the newly passed callback fires at once. The sequence
        /// needs at least one sprite, since element 0 is read here.
        /// </summary>
        public void playSequenceSpriteAni(float _fDurationTime = 0, SequenceSpriteAniEndCallback _aniEndCallBack = null)
        {
            m_aniEndCallBack = _aniEndCallBack;
            m_fDurationTime = _fDurationTime;
            if (false == m_bActive)
            {
                m_iSpriteIndex = 0;
                m_imgTarget.sprite = m_sprSequence[m_iSpriteIndex];
                gameObject.SetActive(true);
                m_ieSpriteAni = PlayAnimation();
                StartCoroutine(m_ieSpriteAni);
            }
            else
            {
                doCallBack();
            }
        }

        public void setLoop(bool _bLoop)
        {
            m_bLoop = _bLoop;
        }


        public void stopAni()
        {
            m_bActive = false;
            if (null != m_ieSpriteAni)
            {
                StopCoroutine(m_ieSpriteAni);
                // A fresh enumerator is stored because a stopped iterator cannot be run again from
                // its start.
                m_ieSpriteAni = PlayAnimation();
                doCallBack();
            }
        }

        //======================================= Private ======================================//
        System.Collections.IEnumerator PlayAnimation()
        {
            WaitForSeconds wait = new WaitForSeconds(m_fUpdateTime);
            int iSpriteLen = m_sprSequence.Length;

            m_fAniTime = 0;
            m_bActive = true; ;
            while (m_bActive)
            {
                m_fAniTime += m_fUpdateTime;
                m_imgTarget.sprite = m_sprSequence[m_iSpriteIndex];
                ++m_iSpriteIndex;
                if (m_iSpriteIndex >= iSpriteLen)
                {
                    if (m_bLoop)
                        m_iSpriteIndex = 0;
                    else
                        m_bActive = false;
                }
                // With an update of 0.02 and a duration of 0.1, the run ends after about five
                // frames, even when looping.
                m_bActive = m_bActive && (0 >= m_fDurationTime || m_fAniTime < m_fDurationTime);
                yield return wait;
            }
            doCallBack();
        }

        void doCallBack()
        {
            gameObject.SetActive(false);
            if (m_aniEndCallBack != null)
                m_aniEndCallBack();
        }
    }
}
