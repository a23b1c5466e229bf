/*
 * Drives the switch into and out of free-game mode by combining a video player with an Animator.
 * TurnToFreeGame and the R-key debug path both start video 0 and raise m_bChanege, which Update
 * then polls every frame until the video reaches frame 32 and fires the "ToFree" or "ToFree_2"
 * animation. Free-game and return callbacks share m_Callback, while the bonus video on clip 1
 * keeps its own callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using Video_Play;

namespace GameService023
{
    public class FreeGameAni : MonoBehaviour
    {
        UnityAction m_Callback;
        UnityAction m_BonusCallback;
        /// <summary>
        /// Set when video 0 starts; Update clears it after the transition animation fires once.
        /// </summary>
        bool m_bChanege;

        [SerializeField]
        Image m_Bg;
        [SerializeField]
        Animator m_FreeAni;

        [SerializeField]
        VideoPlay m_VideoPlay;

        [SerializeField]
        bool m_bEffect;

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.R))
            {
                m_VideoPlay.PlayVideo(0, new UnityAction(aaa), false, false, true, 0);
                m_bChanege = true;
            }

            if (m_bChanege)
            {
                // Polling lets the animation start partway through the video rather than when it
                // ends.
                if (32 <= m_VideoPlay.getNowFrame(0))
                {
                    if (m_bEffect)
                        m_FreeAni.Play("ToFree");
                    else
                        m_FreeAni.Play("ToFree_2");

                    m_bChanege = false;
                }
            }
        }

        public void aaa()
        {
            m_FreeAni.Play("BackToNormal");
        }

        public void InitVideoUrl(VideoSource[] _AryVideoSource)
        {
            _AryVideoSource[0].SetTextureSize(1280, 1240);
            m_VideoPlay.InitVideoUrl(_AryVideoSource);
        }

        public void DoCallBack()
        {
            if (m_Callback != null)
            {
                m_Callback();
            }
        }

        public void TurnToFreeGame(UnityAction _CallBack)
        {
            // Overwrites any callback stored by BackToNormal, because both share this field.
            m_Callback = _CallBack;
            m_VideoPlay.PlayVideo(0, new UnityAction(DoCallBack), false, false, true, 0);
            m_bChanege = true;
        }

        public void BackToNormal(UnityAction _CallBack)
        {
            m_Callback = _CallBack;
            m_FreeAni.Play("BackToNormal");
        }

        public void PlayBonusVideo(UnityAction _BonusCallback)
        {
            // Kept apart from m_Callback so a bonus video cannot replace a pending free-game
            // callback.
            m_BonusCallback = _BonusCallback;
            m_VideoPlay.PlayVideo(1, new UnityAction(DoBonusCallBack), false, false, false, 70);
        }

        void DoBonusCallBack()
        {
            if (m_BonusCallback != null)
            {
                m_BonusCallback();
            }
        }

        enum EGAME_NO
        {
            GAME_66,
        }
    }
}
