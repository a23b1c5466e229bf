/*
 * Keeps a static list of loaded AssetsPool objects. Register ignores a pool already in the list,
 * and GetResources does a linear search by name, returning the first match or null.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 已載入的資源池緩存列表，以資源池物件的名稱查詢
/// </summary>
public static class ResourcesRegister
{
    private static List<AssetsPool> m_listAssetsPool = new List<AssetsPool>();

    public static void Register(AssetsPool pool)
    {
        if (!m_listAssetsPool.Contains(pool))
        {
            m_listAssetsPool.Add(pool);
        }
    }

    public static void Remove(AssetsPool pool)
    {
        m_listAssetsPool.Remove(pool);
    }

    public static AssetsPool GetResources(string sName)
    {
        for (int i = 0; i < m_listAssetsPool.Count; i++)
        {
            // Entries that have become null are skipped rather than removed.
            if (m_listAssetsPool[i] != null && m_listAssetsPool[i].name == sName)
            {
                return m_listAssetsPool[i];
            }
        }
        return null;
    }
}
