/*
 * Gives this object's Canvas its own sort order of -1, so it draws behind canvases left at 0;
 * skipped when no Canvas is present.
 */
using UnityEngine;

namespace GameService041
{
    public class EffectLayer : MonoBehaviour
    {
        private Canvas m_Canvas;

        // Use this for initialization
        void Start()
        {
            m_Canvas = this.transform.GetComponent<Canvas>();
            if (null != m_Canvas)
            {
                m_Canvas.overrideSorting = true;
                m_Canvas.sortingOrder = -1;
            }
        }
    }
}
