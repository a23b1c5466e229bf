using UnityEngine;
using System.Collections.Generic;
using System;

/**
 * 
 * 此類別用來儲存地圖索引對應到那個物件
 * 
 * */
[Serializable]
public class GOMapingData : ScriptableObject
{
    //儲存對應
    [SerializeField]
    public Dictionary<int, Transform> m_goMappingData = new Dictionary<int, Transform>();
}
