// Stand-in for Unity's canvas: Canvas, CanvasRenderer, CanvasScaler, and the canvas update (layout groups placed, dirty graphics' meshes built) once a frame.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        [SerializeField] int m_SortingOrder;
        [SerializeField] bool m_OverrideSorting;
        [SerializeField] Camera m_Camera;
        public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public bool overrideSorting { get { return m_OverrideSorting; } set { m_OverrideSorting = value; } }
        /// <summary>Runs the canvas update now: layout groups place their children, dirty graphics build their meshes.</summary>
        public static void ForceUpdateCanvases() { CanvasUpdate.Run(); }
    }

    public sealed class CanvasRenderer : Component { }

    /// <summary>What Unity does before it draws the canvases, run from the loop's frame while there is work.</summary>
    internal static class CanvasUpdate
    {
        static readonly List<UI.Graphic> s_dirty = new List<UI.Graphic>();
        static readonly List<UI.HorizontalLayoutGroup> s_groups = new List<UI.HorizontalLayoutGroup>();
        static readonly Action s_run = Run;

        static void Hook() { Loop.onUpdate -= s_run; Loop.onUpdate += s_run; }
        internal static void Dirty(UI.Graphic g) { if (!s_dirty.Contains(g)) s_dirty.Add(g); Hook(); }
        internal static void AddGroup(UI.HorizontalLayoutGroup g) { if (!s_groups.Contains(g)) s_groups.Add(g); Hook(); }
        internal static void RemoveGroup(UI.HorizontalLayoutGroup g) { s_groups.Remove(g); }

        internal static void Run()
        {
            s_groups.RemoveAll(g => g == null || !g.isActiveAndEnabled);
            foreach (UI.HorizontalLayoutGroup g in s_groups.ToArray()) g.Layout();
            UI.Graphic[] dirty = s_dirty.ToArray();
            s_dirty.Clear();
            foreach (UI.Graphic g in dirty) if (g != null && g.IsActive()) g.Rebuild();
            if (s_groups.Count == 0 && s_dirty.Count == 0) Loop.onUpdate -= s_run;
        }
    }
}

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] Vector2 m_ReferenceResolution = new Vector2(800, 600);
        public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
    }
}
