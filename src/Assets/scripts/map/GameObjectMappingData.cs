/*
 * Lets Unity save an int-to-Transform dictionary by copying it into parallel key and value lists
 * before serialization and rebuilding it from them afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/**
 * 
 * 此類別用來儲存地圖索引對應到那個物件
 * 
 * */
[Serializable]
public class GOMapingData : ScriptableObject, ISerializationCallbackReceiver
{
    //儲存對應
    [SerializeField]
    public Dictionary<int, Transform> m_goMappingData = new Dictionary<int, Transform>();

    //引擎不序列化 Dictionary: 以兩個 List 存入與讀回
    [SerializeField]
    private List<int> m_listKeys = new List<int>();
    [SerializeField]
    private List<Transform> m_listValues = new List<Transform>();

    public void OnBeforeSerialize()
    {
        // Keys and Values enumerate in matching order, so index i of both lists forms one pair.
        m_listKeys = new List<int>(m_goMappingData.Keys);
        m_listValues = new List<Transform>(m_goMappingData.Values);
    }

    public void OnAfterDeserialize()
    {
        m_goMappingData = new Dictionary<int, Transform>();
        // Stops at the shorter list, dropping unpaired entries; a repeated key keeps its last
        // value.
        for (int i = 0; i < m_listKeys.Count && i < m_listValues.Count; i++)
            m_goMappingData[m_listKeys[i]] = m_listValues[i];
    }
}
