/*
 * Groups components by hierarchy path into a dictionary of lists, skipping layout-only types.
 * Create rebuilds both the path map and the list of seen components on each call.
 * GetObjectsDictionary returns the live map, so a later Create clears what earlier callers hold.
 */
using UnityEngine;
using System.Collections.Generic;

public class ComponentsDictionary
{
    private Dictionary<string, List<Object>> m_instanceMap;
    private List<Component> m_gos;

    public ComponentsDictionary()
    {
    }

    /// <summary>
    /// Created on first access, so the constructor allocates nothing.
    /// </summary>
    private List<Component> gos
    {
        get
        {
            if (m_gos == null)
            {
                m_gos = new List<Component>();
            }

            return m_gos;
        }
    }

    private Dictionary<string, List<Object>> _instanceMap
    {
        get
        {
            if (m_instanceMap == null)
            {
                m_instanceMap = new Dictionary<string, List<Object>>();
            }

            return m_instanceMap;
        }
    }
    public Dictionary<string, List<Object>> GetObjectsDictionary()
    {
        return _instanceMap;
    }

    public void Create(Component[] components, int pathType = 0)
    {
        //以路径作为关键字
        _instanceMap.Clear();
        gos.Clear();

        System.Type type;
        string sPath = string.Empty;
        bool isContinue = false;
        // Only these exact types are excluded; a derived type fails the GetType equality test and
        // is kept.
        System.Type[] unusedTypeArray = { typeof(Transform)
                                        , typeof(RectTransform)
                                        , typeof(Canvas)
                                        , typeof(CanvasRenderer)
                                    };
        foreach (Component t in components)
        {
            type = t.GetType();
            // Contains is a linear scan, so repeated entries in the input are dropped at a cost
            // that grows with the number already kept.
            if (gos.Contains(t))
            {
                continue;
            }

            isContinue = false;
            for (int i = 0; i < unusedTypeArray.Length; i++)
            {
                if (type == unusedTypeArray[i])
                {
                    isContinue = true;
                    break;
                }
            }

            if (isContinue)
            {
                //不处理这些类型的组件
                continue;
            }

            gos.Add(t);
            ///将组件保存经过Dictionary，当碰到key相同时就进行添加
            if (pathType == 0)
            {
                sPath = t.transform.GetPath();
            }
            else
            {
                sPath = t.GetPath();
            }

            _instanceMap.AddItem(sPath, t);
        }
    }
}
