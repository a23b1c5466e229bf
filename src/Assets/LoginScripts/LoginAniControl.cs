/*
 * Runs the login screen's intro and exit animations. Awake calls rest, which replays FlyIn, hides
 * the mask, clears its fade and slides the top and bottom groups in. setFlyOut fires the exit
 * trigger and fades the mask in.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Login
{
    public class CLoginAniControl : MonoBehaviour
    {
        public Animator m_plentAnimator;

        [SerializeField]
        Image m_mask;
        [SerializeField]
        RectTransform m_upGroup;
        [SerializeField]
        RectTransform m_downGroup;

        Tweener m_tweenMaskFad = null;

        public void setFlyOut()
        {
            if (null != m_plentAnimator)
            {
                m_plentAnimator.SetTrigger("New Trigger");
            }

			m_mask.gameObject.SetActive(true);
			// The mask stays transparent for 1 second, then reaches full opacity 2 seconds later.
			// The tween is stored so rest can kill it.
			m_tweenMaskFad = m_mask.DOFade(1f, 2f).SetDelay(1f);
        }

        void Awake()
        {
            rest();
        }
        public void rest()
        {
            if (null != m_plentAnimator)
            {
                m_plentAnimator.Play("FlyIn");
            }

			m_mask.gameObject.SetActive(false);
			// Killing a pending fade keeps an earlier setFlyOut from making the mask opaque again
			// after a reset.
			if (null != m_tweenMaskFad)
			{
				m_tweenMaskFad.Kill(false);
				m_tweenMaskFad = null;
			}

			Color c = m_mask.color;
			c.a = 0f;
			m_mask.color = c;

			// The groups start at local y 450 and -150, then tween their anchored y to 260 and 0
			// over 1.5 seconds.
			m_upGroup.localPosition = new Vector3(0f, 450f, 0f);
			Tweener t1 = m_upGroup.DOAnchorPosY(260f, 1.5f);

			m_downGroup.localPosition = new Vector3(0f, -150f, 0f);
			Tweener t2 = m_downGroup.DOAnchorPosY(0f, 1.5f);
		}
    }
}
