/*
 * Holds a path of map points and the plane's current index on it. Each call hands out the leg from
 * the current point to a target, then moves the index to that target.
 */
using UnityEngine;

namespace BonusGame05
{
	public class CPlaneMoveData
    {

        /// <summary>
        /// 目前是在哪一個地圖點
        /// </summary>
        public int iPlaneLocateIndex;

        /// <summary>
        /// 飛機路徑
        /// </summary>
        public Vector2[] v2PlanePath;

        public CPlaneMoveData(Vector2[] _v2PlanePath)
        {
            v2PlanePath = _v2PlanePath;
            iPlaneLocateIndex = 0;
        }

        /// <summary>
        /// 取得移動路徑
        /// </summary>
        /// <param name="_iTargetIndex"></param>
        public Vector2[] getMovePath(int _iTargetIndex)
        {
            // The slice includes both ends. Example: index 2 and target 5 give 4 points, entries 2
            // to 5, and the index becomes 5; a target equal to the index gives just the current
            // point.
            int iPointNum = _iTargetIndex - iPlaneLocateIndex;
            Vector2[] v2Path = new Vector2[iPointNum + 1];
            for (int i = 0; i < v2Path.Length; i++)
            {
                v2Path[i] = v2PlanePath[iPlaneLocateIndex + i];
            }
            iPlaneLocateIndex = _iTargetIndex;
            return v2Path;
        }
    }

}
