/*
 * Base of a chain of responsibility: each subclass handles one kind of component and passes the
 * others on through DoNext, ClearNext and LoadNext. At the end of the chain Save yields null and
 * Clear and Load do nothing. The order in which handlers are linked decides which one sees a
 * component first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public abstract class Handler
{
    /// <summary>
    /// Next link in the chain; null marks the end.
    /// </summary>
    private Handler m_Next;
    public Handler(Handler next)
    {
        m_Next = next;
    }
    public abstract AssetMappingData Save(Component component, List<UnityEngine.Object> list);
    public abstract void Clear(Component component);
    public abstract void Load(Component component, AssetMappingData data);

    public AssetMappingData DoNext(Component component, List<UnityEngine.Object> list)
    {
        if (m_Next != null && !m_Next.Equals(null))
            return m_Next.Save(component, list);

        return null;
    }
    public void ClearNext(Component component)
    {
        if (m_Next != null && !m_Next.Equals(null))
            m_Next.Clear(component);
    }

    public void LoadNext(Component component, AssetMappingData data)
    {
        if (m_Next != null && !m_Next.Equals(null))
            m_Next.Load(component, data);
    }
    public void CheckNext(Component component, Dictionary<string, List<UnityEngine.Object>> list)
    {
        if (m_Next != null && !m_Next.Equals(null))
            m_Next.CheckNext(component, list);
    }
}
