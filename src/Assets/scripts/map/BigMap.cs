/*
 * Serializable records that pair a scene Transform with its SceneObjects, plus a MonoBehaviour
 * holding an array of them.
 */
using System;
using UnityEngine;

namespace LobbyMap
{
    [Serializable]
    public class EachSmallMapData
    {
        public Transform sceneObjectsTransform;
        public SceneObjects EachSmallMap = new SceneObjects();
    }

    /// <summary>
    /// 用來儲存EasyMap顯示的物件
    /// </summary>
    [Serializable]
    public class BigMap : MonoBehaviour
    {
        [Space]
        public EachSmallMapData[] EachMapData;
    }
}
