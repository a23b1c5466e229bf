/*
 * Shows a lobby button for the permanent banner, driven by banner data that Banner._instance
 * pushes through a registered callback. Awake wires the click handler, hides the button and its
 * effects, and subscribes updataData. Each update shows or hides the button, shows either a
 * time-left readout (limited-time type) or the effects object, and applies the sprite set for the
 * data's type. OnDestroy removes the callback. Clicks open the permanent banner unless the lobby
 * sector map is rolling.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Utility.Data;
using Utility;
using UITools;

namespace Lobby
{
    public class BannerPermanentButton : MonoBehaviour
    {
        [SerializeField]
        Button m_btnOpen;
        [SerializeField]
        UICharGenerator m_uichargeneratorTimeLeft;
        [SerializeField]
        GameObject m_goEffects;
        [SerializeField]
        ButtonSprite[] m_buttonSpriteArr;

        /// <summary>
        /// Pairs a banner data type with the sprites the open button uses for its highlighted,
        /// pressed and disabled states.
        /// </summary>
        [Serializable]
        public class ButtonSprite
        {
            public Banner.EBannerDataType eType;
            public Sprite spritehHighlighted;
            public Sprite spritePressed;
            public Sprite spriteDisabled;

            /// <summary>
            /// Replaces the button's whole SpriteState, uses the highlighted sprite as the resting
            /// image, and resizes the image to that sprite's native size.
            /// </summary>
            public void setupdatedButton(Button btn)
            {
                SpriteState sp = new SpriteState();
                sp.highlightedSprite = spritehHighlighted;
                sp.pressedSprite = spritePressed;
                sp.disabledSprite = spriteDisabled;
                btn.spriteState = sp;
                btn.image.sprite = sp.highlightedSprite;
                btn.image.SetNativeSize();
            }
        }



        // Use this for initialization
        void Awake()
        {

            m_btnOpen.onClick.AddListener(openBanner);
            // Stays hidden until an update arrives with non-null data.
            gameObject.SetActive(false);
            m_goEffects.SetActive(false);
            // Registering here must be matched by the removal in OnDestroy, or Banner keeps
            // calling into a destroyed object.
            Banner._instance.addDelegateBannerUpdata(updataData);
        }

        private void openBanner()
        {
            CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
            // The click sound still plays, but opening is skipped while the sector controller
            // reports it is rolling.
            if (!LobbyMap.SectorController._Instance.IsRolling())
            {
                Banner._instance.openPermanentData();
            }
        }

        private void updataData(Banner.BannerDataFormat data)
        {
            if (data == null)
            {
                gameObject.SetActive(false);
            }
            else
            {
                gameObject.SetActive(true);
                if (data.m_eType == Banner.EBannerDataType.LIMITED_TIME)
                {
                    m_uichargeneratorTimeLeft.ShowWork(data.m_sTiming);
                    m_goEffects.SetActive(false);
                }
                else
                {
                    m_goEffects.SetActive(true);
                }
                // The first entry with a matching type wins; if none matches, the button keeps
                // whatever sprites it had before.
                for (int i = 0; i < m_buttonSpriteArr.Length; i++)
                {
                    if (m_buttonSpriteArr[i].eType == data.m_eType)
                    {
                        m_buttonSpriteArr[i].setupdatedButton(m_btnOpen);
                        break;
                    }
                }
            }
        }

        void OnDestroy()
        {
            Banner._instance.removeDelegateBannerUpdata(updataData);
        }
    }
}
