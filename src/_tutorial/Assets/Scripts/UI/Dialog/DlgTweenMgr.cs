/*
 * Keeps a static pool of CTweenAnimation objects. Require reuses a free one or creates and appends
 * a new one, Release marks an object's slot free again, and ClearAllRecord marks every slot free.
 * Slots are identified by their index in m_Resource, and m_Using and m_Usable store those indices.
 * Objects are never removed from m_Resource, so the indices stay valid.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
///  Dialog 轉場動畫管理機制
/// </summary>
public class DlgTweenMgr
{
	
	
	/// <summary>
    ///  [Used Record] 被使用的Record
    /// </summary>
    private static List<int> m_Using = new List<int>();

    /// <summary>
    ///  [Usable Record] 可用的Record
    /// </summary>
    private static List<int> m_Usable = new List<int>();

    /// <summary>
    ///  [Record] 存放實的Record陣列
    /// </summary>
    private static List<CTweenAnimation> m_Resource = new List<CTweenAnimation>();

    /// <summary>
    /// 取得一顆轉場動畫
    /// </summary>
    public static CTweenAnimation Require()
    {
        CTweenAnimation animation = null;
        int index = -1;

        // If no Record can be use
        if (m_Usable.Count == 0)
        {
            // With no free index, the pool grows. The new object's index is the last position:
            // after the Add makes the count 3, index 2 is recorded as in use.
            animation = new CTweenAnimation();
            m_Resource.Add(animation);
            m_Using.Add(m_Resource.Count - 1);
        }
        // normal situation
        else
        {
            // Free indices are reused in the order they were released, oldest first.
            index = m_Usable[0];
            animation = m_Resource[index];
            m_Usable.RemoveAt(0);
            m_Using.Add(index);
        }

        return animation;
    }

    /// <summary>
    /// 釋放一顆轉場動畫
    /// </summary>
    public static void Release(CTweenAnimation animation)
    {
        // An animation that the pool never created is ignored.
        if (m_Resource.Contains(animation))
        {
            int index = -1;
            for (int i = 0; i < m_Resource.Count; ++i)
            {
                if (m_Resource[i] == animation)
                {
                    index = i;
                    break;
                }
            }

            if (index != -1)
            {
                m_Using.Remove(index);
                m_Usable.Add(index);
            }
        }
    }

    /// <summary>
    ///  清除資料
    /// </summary>
    public static void ClearAllRecord()
    {
        // Only the bookkeeping is reset. All existing objects stay in m_Resource and become
        // available to Require again.
        m_Using.Clear();
        m_Usable.Clear();
        for (int i = 0; i < m_Resource.Count; ++i)
            m_Usable.Add(i);
    }
}
