/*
 * Temporarily activates inactive GameObjects in the scene and later hides them again.
 * CheckAndShowHiddenGameObjects walks breadth-first from each root Transform found, recording each
 * child whose activeSelf is false in a static list. SetBackOriginalHiddenGameObjects replays that
 * list, so it must follow a check and come before the next check clears it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckAllGObjects: MonoBehaviour
{
    private static List<GameObject> m_OriginalHiddenGOs = new List<GameObject>();
    private static List<Transform> m_tfChildren = new List<Transform>();

    /// <summary>
    /// 遍历游戏中所有物体，事先检查隐藏物体，并显示
    /// </summary>
    public static void CheckAndShowHiddenGameObjects()
    {
        Transform tf = null;
        Transform tfChild = null;
        GameObject goTemp = null;
        int iChildCount = 0;

        m_OriginalHiddenGOs.Clear();
        m_tfChildren.Clear();

        // FindObjectsOfType returns only active objects, so inactive roots and their subtrees are
        // not visited; roots themselves are never activated, only their descendants.
        Object[] trans = GameObject.FindObjectsOfType(typeof(Transform));
        foreach (Transform t in trans)
        {
            if (t.parent == null)
            {
                m_tfChildren.Add(t);
            }
        }

        while (m_tfChildren.Count > 0)
        {
            tf = m_tfChildren[0];
            m_tfChildren.RemoveAt(0);
            iChildCount = tf.childCount;
            for (int i = 0; i < iChildCount; ++i)
            {
                tfChild = tf.GetChild(i);
                goTemp = tfChild.gameObject;
                if (!goTemp.activeSelf)
                {
                    m_OriginalHiddenGOs.Add(goTemp);
                    goTemp.SetActive(true);
                }
                m_tfChildren.Add(tfChild);
            }
        }
    }

    /// <summary>
    /// 将视图中原始就隐藏的物体重新处于隐藏模式
    /// </summary>
    public static void SetBackOriginalHiddenGameObjects()
    {
        // Ancestors were recorded before their descendants, so walking backwards deactivates
        // deeper objects first.
        for (int i = m_OriginalHiddenGOs.Count - 1; i >= 0; i--)
        {
            m_OriginalHiddenGOs[i].SetActive(false);
        }
    }

}
