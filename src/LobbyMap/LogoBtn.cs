/*
 * Forwards a pointer click on this object to the linked LevelBtn, so clicking the logo acts like
 * clicking that button.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using PigeonCoopToolkit.UI;
namespace LobbyMap
{
    public class LogoBtn : MonoBehaviour, IPointerClickHandler
    {
        public LevelBtn m_LevelBtn;

        public void OnPointerClick(PointerEventData eventData)
        {
            m_LevelBtn.ClickLevelBtn();
        }
    }
}
