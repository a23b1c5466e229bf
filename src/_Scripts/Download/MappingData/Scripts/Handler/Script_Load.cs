/*
 * Fills asset references in a script object's fields from an AssetMappingData, using reflection
 * and the same field classification as the clearing code. Load resets a shared cursor into
 * data.oListAsset, then walks the fields with Load_ReCycle and recurses into nested objects and
 * arrays of them. Each slot it reaches takes the next entry in order and resolves it by name
 * through ComponentAsset.GetObjectFromAssetResource. The mapping list therefore has to line up
 * with the order in which fields are visited. A lookup that yields null leaves the slot's current
 * value in place.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class Script_Load
{
    /// <summary>
    /// Position of the next unread entry in data.oListAsset. It carries across recursive
    /// Load_ReCycle calls and is reset only by Load.
    /// </summary>
    int index = 0;


    public void Load(object component, AssetMappingData data)
    {
        // Starting at zero lets the same instance be reused for repeated loads. Calling
        // Load_ReCycle directly continues from wherever the last call stopped.
        index = 0;
        Load_ReCycle(component, data);
    }

    public void Load_ReCycle(object component, AssetMappingData data)
    {
        eFieldProcessType processType = eFieldProcessType.UNKNOWN;
        string sVariableType = string.Empty;
        object script = component;

        if (script == null)
            return;

        // Only instance fields are visited here, unlike the clearing pass, which also reflects
        // static fields.
        FieldInfo[] fieldInfoArray = script.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

        foreach (var fieldInfo in fieldInfoArray)
        {
            if (fieldInfo.IsNotSerialized && !fieldInfo.IsPublic)
                continue;

            processType = ComponentAsset.CheckDataType(fieldInfo, out sVariableType);

            switch (processType)
            {
                case eFieldProcessType.SINGLE_FIELD_DATA:
                    Load_Field(fieldInfo, data, script);
                    break;
                case eFieldProcessType.ARRAY_DATA:
                    Load_Array(fieldInfo, data, script);
                    break;
                case eFieldProcessType.LIST_DATA:
                    bool isTest = Load_List(sVariableType, fieldInfo, data, script);
                    break;
                case eFieldProcessType.NESTED_STRUCTURE_DATA:
                    Load_Class(fieldInfo, data, script);
                    break;
            }
        }
    }

    private void Load_Field(FieldInfo fieldInfo, AssetMappingData data, object script)
    {
        UnityEngine.Object obj = null;

        // When no entry remains, or when IsRegluarDataType rejects the type, the field is skipped
        // without consuming an entry.
        if (data.oListAsset == null || index >= data.oListAsset.Count)
            return;

        Type fieldType = fieldInfo.FieldType;

        if (!ComponentAsset.IsRegluarDataType(fieldType))
            return;

        // A null mapping entry still uses up its position, so later fields stay aligned. For
        // example, entries [A, null, B] give A to the first field, nothing to the second and B to
        // the third.
        if (data.oListAsset[index] != null)
            obj = ComponentAsset.GetObjectFromAssetResource(data.oListAsset[index++].sName);
        else
        {
            obj = null;
            index++;
        }

        if (obj != null)
        {
            // A value of the wrong type makes SetValue throw. The error is logged and loading goes
            // on with the next field.
            try
            {
                fieldInfo.SetValue(script, obj);
            }
            catch
            {
                Debug.LogError("Loading error :" + fieldInfo.Name + "," + obj);
            }
        }
    }

    /// <summary>
    /// One entry is read for each existing array slot, so the array's current length sets how many
    /// entries it consumes. Once the list runs out, the remaining slots are left as they are.
    /// </summary>
    private void Load_Array(FieldInfo fieldInfo, AssetMappingData data, object script)
    {
        object[] varData = (object[])fieldInfo.GetValue(script);
        UnityEngine.Object obj = null;

        if (varData == null)
        {
            return;
        }

        if (!ComponentAsset.IsRegluarDataType(varData.GetType().GetElementType()))
            return;

        for (int i = 0, size = varData.Length; i < size; i++)
        {
            if (data.oListAsset == null || index >= data.oListAsset.Count)
                continue;

            obj = ComponentAsset.GetObjectFromAssetResource(data.oListAsset[index++].sName);

            if (obj != null)
            {
                varData[i] = obj;
            }
        }
    }

    /// <summary>
    /// As with arrays, the list's current Count decides how many entries are consumed. Each
    /// resolved asset is cast to T and overwrites its slot.
    /// </summary>
    private void SetListData<T>(FieldInfo fieldInfo, AssetMappingData data, object script) where T : UnityEngine.Object
    {
        T resource;
        List<T> list = (List<T>)fieldInfo.GetValue(script);

        if (list == null)
        {
            return;
        }

        if (ComponentAsset.IsRegluarDataType(typeof(T)))
        {
            for (int i = 0; i < list.Count; i++)
            {
                resource = (T)ComponentAsset.GetObjectFromAssetResource(data.oListAsset[index++].sName);
                if (resource != null)
                {
                    list[i] = resource;
                }
            }
        }
    }
    /// <summary>
    /// Returns false only when TypeStringToInt yields -1. Codes 0 to 3 select Sprite, AudioClip,
    /// Material or GameObject lists, and any other code loads nothing.
    /// </summary>
    private bool Load_List(string sVariableType, FieldInfo fieldInfo, AssetMappingData data, object script)
    {
        bool isSuccess = false;
        int a = ComponentAsset.TypeStringToInt(sVariableType);

        switch (a)
        {
            case 0:
                SetListData<Sprite>(fieldInfo, data, script);
                break;
            case 1:
                SetListData<AudioClip>(fieldInfo, data, script);
                break;
            case 2:
                SetListData<Material>(fieldInfo, data, script);
                break;
            case 3:
                SetListData<GameObject>(fieldInfo, data, script);
                break;
        }

        isSuccess = (a == -1) ? false : true;
        return isSuccess;
    }

    /// <summary>
    /// Nested values share the same index, so their fields take entries in the order they are
    /// reached. Arrays of nested values are walked along their first dimension.
    /// </summary>
    private void Load_Class(FieldInfo fieldInfo, AssetMappingData data, object script)
    {
        object data_1 = fieldInfo.GetValue(script);

        if (!fieldInfo.FieldType.IsArray)
        {
            Load_ReCycle(data_1, data);
        }
        else if (data_1 != null)
        {
            for (int i = 0, size = ((Array)data_1).GetLength(0); i < size; i++)
            {
                object loopData = ((Array)data_1).GetValue(i);
                Load_ReCycle(loopData, data);
            }
        }
    }
}
