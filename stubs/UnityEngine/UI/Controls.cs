// Stand-in for UnityEngine.UI's value controls: Slider, Scrollbar, Dropdown, and ScrollRect (normalized positions move the content).
#pragma warning disable CS0649 // fields an inspector sets: the host's table sets them
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [SerializeField] float m_MinValue, m_MaxValue = 1f, m_Value;
        [SerializeField] bool m_WholeNumbers;
        /// <summary>Kept between the min and max values (rounded when whole numbers are set).</summary>
        public float value
        {
            get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; }
            // Setting the value only stores it in this stub, so no onValueChanged event fires and
            // no handle moves, while Unity's Slider does both when the value changes.
            set { float v = Mathf.Clamp(value, Math.Min(m_MinValue, m_MaxValue), Math.Max(m_MinValue, m_MaxValue)); m_Value = m_WholeNumbers ? Mathf.Round(v) : v; }
        }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField] float m_Value;
        /// <summary>The scroll rect that follows this bar.</summary>
        [NonSerialized] internal Action<float> m_Changed;
        public float value { get { return m_Value; } set { Set(value, true); } }
        internal void Set(float v, bool notify)
        {
            v = Mathf.Clamp01(v);
            if (v == m_Value) return;
            m_Value = v;
            if (notify && m_Changed != null) m_Changed(v);
        }
    }

    public class Dropdown : Selectable
    {
        [SerializeField] int m_Value;
        /// <summary>
        /// The value is stored as given here, with no clamping to the option count, no change event
        /// and no caption update, all of which Unity's Dropdown does.
        /// </summary>
        public int value { get { return m_Value; } set { m_Value = value; } }
    }

    public class ScrollRect : UIBehaviour
    {
        public enum MovementType { Unrestricted = 0, Elastic = 1, Clamped = 2 }
        [SerializeField] RectTransform m_Content, m_Viewport;
        [SerializeField] MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] Scrollbar m_HorizontalScrollbar, m_VerticalScrollbar;
        public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
        public Scrollbar horizontalScrollbar { get { return m_HorizontalScrollbar; } set { Unlink(m_HorizontalScrollbar); m_HorizontalScrollbar = value; Link(); } }
        public Scrollbar verticalScrollbar { get { return m_VerticalScrollbar; } set { Unlink(m_VerticalScrollbar); m_VerticalScrollbar = value; Link(); } }
        /// <summary>0: the content's left edge at the view's, 1: its right edge at the view's.</summary>
        public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalized(value, 0); } }
        /// <summary>0: the content's bottom edge at the view's, 1: its top edge at the view's.</summary>
        public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalized(value, 1); } }

        RectTransform ViewRect { get { return m_Viewport != null ? m_Viewport : (RectTransform)transform; } }
        void ContentBounds(out Vector2 min, out Vector2 max)
        {
            Vector3[] corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            RectTransform view = ViewRect;
            min = max = view.InverseTransformPoint(corners[0]);
            for (int i = 1; i < 4; i++) { Vector2 p = view.InverseTransformPoint(corners[i]); min = new Vector2(Math.Min(min.x, p.x), Math.Min(min.y, p.y)); max = new Vector2(Math.Max(max.x, p.x), Math.Max(max.y, p.y)); }
        }
        float GetNormalized(int axis)
        {
            if (m_Content == null) return 0f;
            Rect view = ViewRect.rect;
            ContentBounds(out Vector2 min, out Vector2 max);
            float hidden = max[axis] - min[axis] - view.size[axis];
            if (hidden <= 0f) return view.min[axis] > min[axis] ? 1f : 0f;
            return (view.min[axis] - min[axis]) / hidden;
        }
        void SetNormalized(float value, int axis)
        {
            if (m_Content == null) return;
            if (m_MovementType != MovementType.Unrestricted) value = Mathf.Clamp01(value);
            Rect view = ViewRect.rect;
            ContentBounds(out Vector2 min, out Vector2 max);
            float hidden = max[axis] - min[axis] - view.size[axis];
            float move = view.min[axis] - value * hidden - min[axis];
            Vector3 d = Vector3.zero;
            d[axis] = move;
            m_Content.position += ViewRect.TransformVector(d);
            Scrollbar bar = axis == 0 ? m_HorizontalScrollbar : m_VerticalScrollbar;
            if (bar != null) bar.Set(GetNormalized(axis), false);
        }
        void Link()
        {
            if (m_HorizontalScrollbar != null) { m_HorizontalScrollbar.m_Changed = v => SetNormalized(v, 0); m_HorizontalScrollbar.Set(GetNormalized(0), false); }
            if (m_VerticalScrollbar != null) { m_VerticalScrollbar.m_Changed = v => SetNormalized(v, 1); m_VerticalScrollbar.Set(GetNormalized(1), false); }
        }
        void Unlink(Scrollbar bar) { if (bar != null) bar.m_Changed = null; }
        protected override void OnEnable() { Link(); }
        protected override void OnDisable() { Unlink(m_HorizontalScrollbar); Unlink(m_VerticalScrollbar); }
    }
}
