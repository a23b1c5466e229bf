/*
 * Shows a level number and the game logo for that level, placed relative to a parent object, and
 * greys the logo through a shader property when the level is locked. The map info manager
 * singleton is looked up on first use and cached.
 */
using UITools;
using UnityEngine;
using UnityEngine.UI;

namespace LobbyMap
{
    public class Mission_Logo : MonoBehaviour
    {
        [SerializeField]
        GameObject goLogo = null;
        [SerializeField]
        Image imgLogo = null;
        [SerializeField]
        UIModifiedCharGenerator scriptLevel = null;
        [SerializeField]
        Material m_LockMaterial = null;

        MapInfoMgr m_MapInfoMgr;

        public MapInfoMgr _MapInfoMgr
        {
            get
            {
                if ( null == this.m_MapInfoMgr )
                {
                    this.m_MapInfoMgr = MapInfoMgr._Instance;
                }

                return this.m_MapInfoMgr;
            }
        }

        public void Init( int level, GameObject parent, bool bLock = false )
        {
            this.scriptLevel.ShowWords( level.ToString() );

            RectTransform rtf = goLogo.GetComponent<RectTransform>();
            Vector2 anPos = rtf.anchoredPosition;

            RectTransform rtfP = parent.GetComponent<RectTransform>();
            Vector2 anPosP = rtfP.anchoredPosition;

            // Places the logo at a fixed x of 234 and at half the parent's height, e.g. y = 50 for
            // a parent 100 high.
            anPos.y = rtfP.sizeDelta.y / 2;
            anPos.x = 234;
            rtf.anchoredPosition = anPos;

            // The lock material is always assigned, so _BeGray is set to 1 for locked levels and 0
            // otherwise.
            this.imgLogo.material = m_LockMaterial;

			if ( bLock )
            {
                this.imgLogo.material.SetFloat( "_BeGray", 1.0f );
            }
            else
            {
                this.imgLogo.material.SetFloat( "_BeGray", 0.0f );
            }

            // The sprite comes from MapInfoMgr for this level.
            this.imgLogo.sprite = _MapInfoMgr.GetGameLogoSprite( level );
        }
    }
}
