/*
 * Turns on the line objects named in a list and turns every line object off again. The list values
 * are used directly as indices into the Inspector-assigned array.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameService017
{
    public class LineMgr : MonoBehaviour
    {
        //每條線的物件(依GameRule.m_LineRule的編號)
        [SerializeField]
        private GameObject[] m_objLine = null;

        public void ShowLine(List<int> _listLine)
        {
            for (int i = 0; i < _listLine.Count; i++)
            {
                // An out-of-range number throws. Lines not in the list keep their current state,
                // so CloseAllLine must run first if only these lines should show.
                this.m_objLine[_listLine[i]].SetActive(true);
            }
        }

        public void CloseAllLine()
        {
            for (int i = 0; i < this.m_objLine.Length; i++)
            {
                this.m_objLine[i].SetActive(false);
            }
        }
    }
}
