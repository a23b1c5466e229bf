/*
 * Plays a two-stage lotto ticket animation behind a mask image and reports its end through a
 * stored callback. playLottoCollectAni resets the state and plays the show-out clip, whose
 * callback first marks the ticket as shown and on a later call hides the mask, disables the
 * animator and invokes the end callback. OnLottoClick acts only after that first mark and only
 * once, playing the out clip, which also hides the mask and invokes the end callback.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Internal;
using UnityEngine.UI;

namespace Lobby
{
    public class CLottoCollect : MonoBehaviour
    {
        [SerializeField]
        private Image m_imgMaskBG;
        [SerializeField]
        private CAniWithCallback m_LottoCollectAni;
        /// <summary>
        /// Set by the first show-out callback; OnLottoClick ignores clicks until then.
        /// </summary>
        private bool m_bLottoShowOut = false;
        /// <summary>
        /// Stops repeated clicks from restarting the out clip.
        /// </summary>
        private bool m_bLottoClicked = false;
        private UnityEngine.Events.UnityAction m_uaShowEndCallback = null;

        [ContextMenu("Test")]
        void test()
        {
            playLottoCollectAni(delegate ()
            {
                Debug.Log("LOTTO END");
            });
        }

        public void playLottoCollectAni( UnityEngine.Events.UnityAction _uaEndCallback)
        {
            m_imgMaskBG.enabled = true;
            m_bLottoShowOut = false;
            m_bLottoClicked = false;
            m_uaShowEndCallback = _uaEndCallback;
            m_LottoCollectAni.play("LottotickShowOut", delegate() {

                // One delegate serves every call from the clip: the first only flags the ticket as
                // shown, any later one ends the sequence.
                if(!m_bLottoShowOut)
                {
                    m_bLottoShowOut = true;
                }
                else
                {
                    m_imgMaskBG.enabled = false;
                    m_LottoCollectAni.setAnimatorEnable(false);
                    
                    if( m_uaShowEndCallback != null)
                        m_uaShowEndCallback();
                }

            }, false);
        }

        public void OnLottoClick()
        {
            if(m_bLottoShowOut )
            {
                if(!m_bLottoClicked)
                {
                    m_bLottoClicked = true;
                    m_LottoCollectAni.play("Lottotick_out", delegate () {

                        m_imgMaskBG.enabled = false;

                        if (m_uaShowEndCallback != null)
                            m_uaShowEndCallback();

                    }, true);
                }
            }
        }
    }
}
