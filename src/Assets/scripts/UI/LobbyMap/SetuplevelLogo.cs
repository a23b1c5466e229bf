/*
 * Sets the logo sprite and disables the image when the sprite is null, so nothing is drawn in
 * place of a missing logo.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LobbyMap
{
    /// <summary>
    /// 新關卡開啟動畫上的遊戲館 logo
    /// </summary>
    public class SetuplevelLogo : MonoBehaviour
    {
        [SerializeField] private Image m_imgLogo;

        public void SetLogoImage(Sprite sprite)
        {
            m_imgLogo.sprite = sprite;
            m_imgLogo.enabled = sprite != null;
        }
    }
}
