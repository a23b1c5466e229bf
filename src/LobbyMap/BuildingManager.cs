/*
 * Shows one logo at a time, the one at m_iCurrentIndex, and places it from two values. A
 * horizontal offset follows the map drag, and a vertical position moves toward a target in Update
 * at m_fSpeed per second. A page change runs MoveDown, which stores the next colour and lowers the
 * target, then SwapIndex or SwapLogo, which shows the new logo at the lower bound, tints it and
 * raises it. The Init, SetScreenSizeData and Tool methods snap the logo to the upper bound with no
 * animation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LobbyMap
{
    /// <summary>
    /// 地圖上方各小地圖的建築招牌：拖曳地圖時目前的招牌跟著橫移，翻頁時降下，換到新的小地圖時升起它的招牌(還到不了的地圖為灰色)
    /// </summary>
    public class BuildingManager : MonoBehaviour, IBuildingManager
    {
        [SerializeField] private RectTransform[] m_aryLogo = new RectTransform[0];   // 各小地圖的招牌
        [SerializeField] private float m_fMoveWidth = 640f;      // 拖過一整頁時招牌橫移的距離
        [SerializeField] private float m_fUpperBound = 0f;       // 招牌升起的高度
        [SerializeField] private float m_fLowerBound = -400f;    // 招牌降下的高度
        [SerializeField] private float m_fSpeed = 1200f;         // 升降的速度(每秒)

        private int m_iCurrentIndex;
        private float m_fOffsetX;
        private float m_fPosY;
        private float m_fTargetY;
        private bool m_bNextColorful = true;

        private RectTransform _CurrentLogo
        {
            // An index outside the array, such as -1 or Length, gives null, and callers then skip
            // positioning and tinting.
            get { return (m_iCurrentIndex >= 0 && m_iCurrentIndex < m_aryLogo.Length) ? m_aryLogo[m_iCurrentIndex] : null; }
        }

        void Update()
        {
            // MoveTowards lands exactly on the target, so once it arrives Update does nothing
            // until a new target is set.
            if (m_fPosY == m_fTargetY)
                return;

            m_fPosY = Mathf.MoveTowards(m_fPosY, m_fTargetY, m_fSpeed * Time.deltaTime);
            SetBuildingLogoPosition();
        }

        public void InitScale(float x, float y, float z)
        {
            transform.localScale = new Vector3(x, y, z);
        }

        #region IBuildingManager
        public void SetCurrentPos(float rr, int currentIndex)
        {
            m_iCurrentIndex = currentIndex;
            // rr is drag progress in pages: with rr 0.5 and width 640, the logo moves to x = -320.
            m_fOffsetX = -rr * m_fMoveWidth;
            SetBuildingLogoPosition();
        }

        public void MoveDown(bool bColorful)
        {
            m_bNextColorful = bColorful;
            // Only the target changes here; Update does the lowering, and SwapLogo applies the
            // stored colour later.
            m_fTargetY = m_fLowerBound;
        }

        public void MoveUp()
        {
            // Zeroing the offset centres the logo again as it rises.
            m_fOffsetX = 0;
            m_fTargetY = m_fUpperBound;
        }

        public void Moving()
        {
            SetBuildingLogoPosition();
        }

        public void SwapIndex()
        {
            // Uses whichever index SetCurrentPos or SetInitPageIndex stored last.
            SwapLogo(m_iCurrentIndex);
        }

        public void SetBuildingLogoPosition()
        {
            for (int i = 0; i < m_aryLogo.Length; i++)
            {
                // Every other logo is hidden, so an out-of-range index hides all of them.
                if (m_aryLogo[i] != null)
                    m_aryLogo[i].gameObject.SetActive(i == m_iCurrentIndex);
            }

            if (_CurrentLogo != null)
                _CurrentLogo.anchoredPosition = new Vector2(m_fOffsetX, m_fPosY);
        }

        public void InitBuildingLogoPosition(int mapIndex)
        {
            m_iCurrentIndex = mapIndex;
            m_fOffsetX = 0;
            // Position and target are set equal, so Update does not animate the logo.
            m_fPosY = m_fTargetY = m_fUpperBound;
            SetBuildingLogoPosition();
        }

        public void SetScreenSizeData(int mapIndex, float upperbound)
        {
            // The upper bound depends on screen size; the logo then snaps to the new height.
            m_fUpperBound = upperbound;
            InitBuildingLogoPosition(mapIndex);
        }

        public void SetInitPageIndex(int mapIndex)
        {
            // Stores the index only; nothing moves until a later positioning call.
            m_iCurrentIndex = mapIndex;
        }

        public void InitCurrentLogo(int mapIndex)
        {
            // Forces full colour so a grey flag left by an earlier MoveDown does not carry over.
            m_bNextColorful = true;
            InitBuildingLogoPosition(mapIndex);
            SetColorful(true);
        }

        // 換到新的小地圖：它的招牌從下方升起
        public void SwapLogo(int mapIndex)
        {
            m_iCurrentIndex = mapIndex;
            m_fOffsetX = 0;
            // Starting at the lower bound with the upper bound as target makes Update raise the
            // new logo, tinted with the colour that the last MoveDown stored.
            m_fPosY = m_fLowerBound;
            m_fTargetY = m_fUpperBound;
            SetColorful(m_bNextColorful);
            SetBuildingLogoPosition();
        }

        public void ToolAssignedBuildingLogoPosition(int mapIndex)
        {
            InitBuildingLogoPosition(mapIndex);
        }
        #endregion

        private void SetColorful(bool bColorful)
        {
            // Nothing is tinted if the logo has no Image component or the index is out of range.
            Image image = _CurrentLogo == null ? null : _CurrentLogo.GetComponent<Image>();
            if (image != null)
                image.color = bColorful ? Color.white : Color.gray;
        }
    }
}
