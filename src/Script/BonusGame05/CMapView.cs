/*
 * Zooms and pans a map inside a ScrollRect and plays a flag animation at its end point. Init
 * measures how far the map can shift when zoomed by jumping the ScrollRect to its bottom-left
 * corner at zoomed scale and storing the resulting offset as a per-axis limit. It then restores
 * scale 1 at a fixed zoomed-out position. View points are clamped to plus or minus that limit,
 * then either used directly as a zoom-tween target or converted into ScrollRect normalized
 * positions. showFlagAni chains zoom in, the flag animation and zoom out, then calls the stored
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

namespace BonusGame05
{
    /// <summary>
    /// 地圖顯示
    /// </summary>
	public class CMapView : MonoBehaviour, Public.IBonusPause
    {

        /// <summary>
        /// 背景滑動控制
        /// </summary>
        [SerializeField]
        private ScrollRect m_scrollRectMapMgr;

        /// <summary>
        /// 地圖 rect
        /// </summary>
        [SerializeField]
        private RectTransform m_rtfMap;

        /// <summary>
        /// 地圖拉近的參數
        /// </summary>
        [SerializeField]
        private float m_fZoomInValue = 1.5f;

        /// <summary>
        /// 地圖拉近的時間
        /// </summary>
        [SerializeField]
        private float m_fZoomTime = 0.5f;

        /// <summary>
        /// 旗子圖
        /// </summary>
        [SerializeField]
        private CAniWithCallback m_aniFlag;

        /// <summary>
        /// 地圖拉遠的座標
        /// </summary>
        [SerializeField]
        private Vector3 m_v3ZoomOutPosition = new Vector3(0, 40, 0);

        /// <summary>
        /// 結束 callback
        /// </summary>
        private UnityAction m_uaEndCallback;

        /// <summary>
        /// 拉近動畫
        /// </summary>
        private Sequence m_seqZoomInAni;

        /// <summary>
        ///  拉遠動畫
        /// </summary>
        private Sequence m_seqZoomOutAni;

        /// <summary>
        /// 可移動的範圍
        /// </summary>
        private Vector2 m_v2RectMoveLimit = new Vector2();

        /// <summary>
        /// 音效盒子
        /// </summary>
        [SerializeField]
        private BonusSoundMgr m_SoundMgr;

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // 旗子一定要是關起來的
            m_aniFlag.gameObject.SetActive(false);
            // The animation component is disabled as well as the object, so the flag stays still
            // until showFlagAni turns both back on.
            m_aniFlag.enabled = false;

            // 先把大小改為拉近的大小
            m_rtfMap.localScale = new Vector3(m_fZoomInValue, m_fZoomInValue, 1f);

            // 設定最左下角
            m_scrollRectMapMgr.verticalNormalizedPosition = 0f;
            // Setting both normalized positions to 0 puts the content at its bottom-left corner,
            // and the anchored position read there at zoomed scale becomes the clamp limit. Init
            // must run before any clamp, because the limit starts at zero.
            m_scrollRectMapMgr.horizontalNormalizedPosition = 0f;
            m_v2RectMoveLimit = m_rtfMap.anchoredPosition;

            // 恢復正常大小
            m_rtfMap.localScale = Vector3.one;

            // 設定為遠距離的座標
            m_rtfMap.localPosition = m_v3ZoomOutPosition;
        }

        /// <summary>
        /// 顯示地圖拉進
        /// </summary>
        /// <param name="_v2ViewPoint"></param>
        public void showMapZoomIn(Vector2 _v2ViewPoint, TweenCallback _zoomEndCallback)
        {
            m_seqZoomInAni = DOTween.Sequence();
            // The map moves to the negated clamped point so that point ends up centred. Example:
            // with limit (300, 200), view point (400, -50) clamps to (300, -50), and the map moves
            // to (-300, 50) while scaling to the zoom value.
            m_seqZoomInAni.Append(m_rtfMap.DOScale(m_fZoomInValue,m_fZoomTime))
                .Join(m_rtfMap.DOLocalMove(-getClampPoint(_v2ViewPoint), m_fZoomTime))
                .OnComplete(_zoomEndCallback);
        }

        /// <summary>
        /// 顯示地圖拉遠
        /// </summary>
        public void showMapZoomOut(TweenCallback _zoomEndCallback)
        {
            m_seqZoomOutAni = DOTween.Sequence();
            // Returns to the scale and position Init set, so zoom in and zoom out can alternate.
            m_seqZoomOutAni.Append(m_rtfMap.DOScale(1f, m_fZoomTime))
                .Join(m_rtfMap.DOLocalMove(m_v3ZoomOutPosition, m_fZoomTime))
                .OnComplete(_zoomEndCallback);
        }

        /// <summary>
        /// 設定地圖顯示
        /// </summary>
        /// <param name="_v2ViewPoint"></param>
        public void setMapView(Vector2 _v2ViewPoint)
        {
            // Jumps straight to the view without a tween, unlike showMapZoomIn.
            Vector2 v2Normalized = getNormalizedViewPoint(_v2ViewPoint);
            m_scrollRectMapMgr.horizontalNormalizedPosition = v2Normalized.x;
            m_scrollRectMapMgr.verticalNormalizedPosition = v2Normalized.y;
        }

        /// <summary>
        /// scrollRect 的 normalized 座標的 0 是左下點
        /// 所以在做顯示時，需要轉換成 scrollRect 的 normalized 座標
        /// </summary>
        /// <returns></returns>
        private Vector2 getNormalizedViewPoint(Vector2 _v2ViewPoint)
        {
            Vector2 v2Point = getClampPoint(_v2ViewPoint);
            v2Point += m_v2RectMoveLimit;
            // Maps the clamped range, minus limit to plus limit, onto 0 to 1. Example with limit
            // (300, 200): point (0, 0) becomes (300, 200) after the shift and (0.5, 0.5) after
            // scaling; (-300, -200) gives (0, 0) and (300, 200) gives (1, 1).
            v2Point = new Vector2(0.5f* v2Point.x / m_v2RectMoveLimit.x, 0.5f* v2Point.y / m_v2RectMoveLimit.y);
            return v2Point;
        }

        /// <summary>
        /// 地圖的 localPosition 是中心點，但滑動條範圍卻是左下點
        /// 此外，可移動到的最大校位與大小有關
        /// 所以需要修正 clamp 的範圍
        /// </summary>
        /// <param name="_v2ViewPoint"></param>
        /// <returns></returns>
        private Vector2 getClampPoint(Vector2 _v2ViewPoint)
        {
            // Each axis is clamped on its own, so a point outside the range on one axis keeps its
            // other coordinate.
            return new Vector2(
                Mathf.Clamp(_v2ViewPoint.x, -m_v2RectMoveLimit.x, m_v2RectMoveLimit.x),
                Mathf.Clamp(_v2ViewPoint.y, -m_v2RectMoveLimit.y, m_v2RectMoveLimit.y)
                );
        }

        /// <summary>
        /// 顯示終點的旗子
        /// </summary>
        public void showFlagAni(UnityAction _uaEndCallback)
        {
            m_uaEndCallback = _uaEndCallback;

            // Zooms to the flag's local position. Only when that zoom ends does the sound play and
            // the flag animation start, with onFlagShowEnd as its end handler.
            showMapZoomIn(m_aniFlag.transform.localPosition, delegate 
            {

                // 播放音效
                m_SoundMgr.playSound("ngStart");
                m_aniFlag.gameObject.SetActive(true);
                m_aniFlag.enabled = true;
                m_aniFlag.play("Flag", onFlagShowEnd);
            });
        }

        /// <summary>
        /// 結束目標點的旗子顯示
        /// </summary>
        public void onFlagShowEnd()
        {
            // Stops the flag's animation component before zooming back out; the stored callback
            // runs only after the zoom-out tween completes.
            m_aniFlag.enabled = false;
            showMapZoomOut(
                delegate () {
                    if (m_uaEndCallback != null)
                        m_uaEndCallback();
                });
        }

        private void OnDestroy()
        {
            // Kills both zoom sequences so neither keeps moving a destroyed map or calls back
            // afterwards.
            if (m_seqZoomInAni != null)
                m_seqZoomInAni.Kill();
            if (m_seqZoomOutAni != null)
                m_seqZoomOutAni.Kill();
        }

        public void pauseAnimation()
        {
            // TogglePause flips each sequence's state, so pause and unpause do the same thing and
            // only stay in step when called in pairs.
            if (m_seqZoomInAni != null)
                m_seqZoomInAni.TogglePause();
            if (m_seqZoomOutAni != null)
                m_seqZoomOutAni.TogglePause();
        }

        public void unPauseAnimation()
        {
            if (m_seqZoomInAni != null)
                m_seqZoomInAni.TogglePause();
            if (m_seqZoomOutAni != null)
                m_seqZoomOutAni.TogglePause();
        }
    }

}
