// Stand-in for UnityEngine.UI's layout and clipping: HorizontalLayoutGroup places its active children in a row; RectMask2D (clipping is not drawn).
#pragma warning disable CS0649 // fields an inspector sets: the host's table sets them
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class HorizontalLayoutGroup : UIBehaviour
    {
        [SerializeField] float m_Spacing;
        [SerializeField] TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;
        [SerializeField] bool m_ChildForceExpandWidth;

        /// <summary>Placed at once, then at each canvas update while enabled.</summary>
        protected override void OnEnable() { CanvasUpdate.AddGroup(this); Layout(); }
        protected override void OnDisable() { CanvasUpdate.RemoveGroup(this); }

        /// <summary>Children keep their sizes; left to right with the spacing, the row and each child aligned by childAlignment,
        /// each child given an equal share of the extra width when force-expand is set.</summary>
        internal void Layout()
        {
            RectTransform rt = (RectTransform)transform;
            Rect area = rt.rect;
            var children = new List<RectTransform>();
            foreach (Transform t in rt.m_children) if (t is RectTransform c && c.gameObject.activeInHierarchy) children.Add(c);
            if (children.Count == 0) return;
            float total = m_Spacing * (children.Count - 1);
            foreach (RectTransform c in children) total += c.rect.width;
            float alignX = (int)m_ChildAlignment % 3 * 0.5f, alignY = (int)m_ChildAlignment / 3 * 0.5f;
            float extra = area.width - total, share = m_ChildForceExpandWidth && extra > 0 ? extra / children.Count : 0f;
            float x = share > 0 ? 0f : extra * alignX;
            foreach (RectTransform c in children)
            {
                Vector2 size = c.rect.size;
                c.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, x + share * alignX, size.x);
                c.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, (area.height - size.y) * alignY, size.y);
                x += size.x + share + m_Spacing;
            }
        }
    }

    public class RectMask2D : UIBehaviour { }
}
