/*
 * Records which Unity objects a MonoBehaviour's fields reference, as one AssetMappingData keyed by
 * the component's transform path and type name. Save hands the script to Save_ReCycle, which
 * reflects over its fields and dispatches each by the kind ComponentAsset.CheckDataType reports:
 * single references, arrays, lists, or nested objects, which recurse with a "+"-joined field-name
 * prefix. Each referenced object goes to ComponentAsset.AddAsset with an element index and a kind
 * code (0 single, 1 array, 2 list), and is also gathered into the caller's list through AddUnique
 * when that list is given. GameObject references that ComponentAsset.IsPrefab rejects are recorded
 * as null. A component whose fields produce no entry yields null and is not added to
 * ComponentAsset.m_listMappingObjects.
 */
using UnityEngine;
using System.Collections.Generic;

using System;
using System.Reflection;

public class Script_Save
{
    public Script_Save()
    {
    }

    public AssetMappingData Save(Component component, List<UnityEngine.Object> list)
    {
        AssetMappingData data = null;
        bool isUseAble = false;

        data = new AssetMappingData();

        data.sGameObjectPath = component.transform.GetPath();
        data.sComponentName = component.name;
        data.eType = eMappingDataType.SCRIPT;

        data.sTypeName = component.GetType().ToString();

        // The cast throws InvalidCastException for a component that is not a MonoBehaviour, so
        // callers must pass scripts only.
        MonoBehaviour script = (MonoBehaviour)component;

        isUseAble = Save_ReCycle(data, script, list);

        // True when at least one single field held a non-null supported value, or the script has
        // any array, list or nested field, even an empty or null one.
        if (isUseAble)
        {
            //保存所有存储的对象
            ComponentAsset.m_listMappingObjects.Add(component);
            return data;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// name is the "+"-joined path of enclosing fields, empty at the top level; the return value
    /// tells whether any field produced or may produce an entry.
    /// </summary>
    private bool Save_ReCycle(AssetMappingData data, object script, List<UnityEngine.Object> list, string name = "")
    {
        bool hasElement = false;
        eFieldProcessType fieldType = eFieldProcessType.UNKNOWN;
        string sVariableType = string.Empty;
        #region
        foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Instance
            | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static))
        {
            // Static fields are included as well; [NonSerialized] fields are skipped only when
            // they are not public.
            if (field.IsNotSerialized)
            {
                if (!field.IsPublic)
                {
                    continue;//不被序列化的非公共成员
                }
            }
            fieldType = ComponentAsset.CheckDataType(field, out sVariableType);

            switch (fieldType)
            {
                case eFieldProcessType.SINGLE_FIELD_DATA:

                    // The |= keeps an earlier true when a later single field is null; the array,
                    // list and nested cases set true without using their helpers' results.
                    hasElement |= Save_Field(field, data, script, list, name);

                    break;
                case eFieldProcessType.ARRAY_DATA:

                    hasElement = true;

                    bool s = Save_Array(field, data, script, list, name);

                    break;
                case eFieldProcessType.LIST_DATA:

                    hasElement = true;

                    bool t = Save_List(sVariableType, field, data, script, list, name);

                    break;
                case eFieldProcessType.NESTED_STRUCTURE_DATA:

                    hasElement = true;

                    Save_Class(field, data, script, list, name);
                    break;
                default:
                    break;
            }
        }
        #endregion
        return hasElement;
    }

    /// <summary>
    /// Every element, nulls included, is passed to AddAsset with its index, so the recorded slots
    /// keep the list's positions; kind code 2 marks list entries.
    /// </summary>
    private void ExtractObjectName_List<T>(FieldInfo fieldInfo, AssetMappingData data, object script, List<UnityEngine.Object> list, string name) where T : UnityEngine.Object
    {
        List<T> temp = (List<T>)fieldInfo.GetValue(script);
        if (temp == null)
        {
            return;
        }
        T t = null;
        string sAddName = string.Empty;
        for (int i = 0; i < temp.Count; i++)
        {
            t = temp[i];
            if (temp[i] != null)
            {
                if (temp[i].GetType() == typeof(GameObject))
                {
                    //游戏物体，仅记录prefab中的物体信息
                    if (ComponentAsset.IsPrefab(temp[i]))
                    {
                        t = temp[i];
                    }
                    else
                    {
                        t = null;
                    }
                }
            }

            // Example: with name "outer+inner" and field "icons", entries are recorded under
            // "outer+inner+icons".
            if (name != string.Empty)
            {
                sAddName = name + "+";
            }

            ComponentAsset.AddAsset(t, data, sAddName + fieldInfo.Name, i, 2);

            if (list != null)
            {
                list.AddUnique(t);
            }
        }
    }

    private bool Save_Field(FieldInfo fieldInfo, AssetMappingData data, object script,List<UnityEngine.Object> list, string name)
    {
        UnityEngine.Object newField = null;
        bool needSerial = false;

        Type fieldType = fieldInfo.FieldType;

        string sAddName = string.Empty;

        try
        {
            // Types that IsRegluarDataType rejects record nothing and return false.
            if (ComponentAsset.IsRegluarDataType(fieldType))
            {
                needSerial = true;
                ///获取成员的值
                newField = (UnityEngine.Object)fieldInfo.GetValue(script);
                if (newField == null)
                {
                    // A null reference still reaches AddAsset below, so the empty slot is
                    // recorded, but it does not count as an element.
                    needSerial = false;
                }
                else
                {
                    if (fieldType == typeof(GameObject))
                    {
                        //游戏物体，仅记录prefab中的物体信息
                        if (!ComponentAsset.IsPrefab(newField))
                        {
                            // A non-prefab GameObject is stored as null; needSerial stays true,
                            // and AddUnique ignores the null.
                            newField = null;
                        }
                    }

                    if (name != string.Empty)
                    {
                        sAddName = name + "+";
                    }

                    if (list != null)
                    {
                        list.AddUnique(newField);
                    }
                }

                ComponentAsset.AddAsset(newField, data, sAddName + fieldInfo.Name, 0, 0);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }

        return needSerial;
    }

    private bool Save_List(string sVariableType, FieldInfo fieldInfo, AssetMappingData data, object script, List<UnityEngine.Object> list, string name)
    {
        bool isNeeded = false;

        // Cases 0 to 3 select Sprite, AudioClip, Material and GameObject lists; any index other
        // than -1 makes the method return true, even if no case matched.
        int iTypeIndex = ComponentAsset.TypeStringToInt(sVariableType);

        switch (iTypeIndex)
        {
            case 0:
                this.ExtractObjectName_List<Sprite>(fieldInfo, data, script, list, name);
                break;
            case 1:
                this.ExtractObjectName_List<AudioClip>(fieldInfo, data, script, list, name);
                break;
            case 2:
                this.ExtractObjectName_List<Material>(fieldInfo, data, script, list, name);
                break;
            case 3:
                this.ExtractObjectName_List<GameObject>(fieldInfo, data, script, list, name);
                break;
            default:
                break;
        }

        isNeeded = (iTypeIndex != -1);

        return isNeeded;
    }

    /// <summary>
    /// Element types other than the four below are skipped without any entry; isNeeded is never
    /// set, so the method returns false.
    /// </summary>
    private bool Save_Array(FieldInfo fieldInfo, AssetMappingData data, object script, List<UnityEngine.Object> list, string name)
    {
        bool isNeeded = false;

        Type fieldType = fieldInfo.FieldType.GetElementType();

        if (fieldType == typeof(Sprite))
        {
            this.ExtractObjectName<Sprite>(fieldInfo, data, script, list, name);
        }
        else if (fieldType == typeof(AudioClip))
        {
            this.ExtractObjectName<AudioClip>(fieldInfo, data, script, list, name);
        }
        else if (fieldType == typeof(Material))
        {
            this.ExtractObjectName<Material>(fieldInfo, data, script, list, name);
        }
        else if (fieldType == typeof(GameObject))
        {
            this.ExtractObjectName<GameObject>(fieldInfo, data, script, list, name);
        }

        return isNeeded;
    }

    /// <summary>
    /// Array counterpart of ExtractObjectName_List with kind code 1; each element keeps its index,
    /// and non-prefab GameObjects become null slots.
    /// </summary>
    private void ExtractObjectName<T>(FieldInfo fieldInfo, AssetMappingData data, object script, List<UnityEngine.Object> list, string name) where T : UnityEngine.Object
    {
        T[] temp = (T[])fieldInfo.GetValue(script);
        if (temp == null)
        {
            return;
        }
        T t = null;
        string sAddName = string.Empty;
        for (int i = 0; i < temp.Length; i++)
        {
            t = temp[i];
            if (temp[i] != null)
            {
                if (temp[i].GetType() == typeof(GameObject))
                {
                    //游戏物体，仅记录prefab中的物体信息
                    if (ComponentAsset.IsPrefab(temp[i]))
                    {
                        t = temp[i];
                    }
                    else
                    {
                        t = null;
                    }
                }
            }

            if (name != string.Empty)
            {
                sAddName = name + "+";
            }

            if (list != null)
            {
                list.AddUnique(t);
            }

            ComponentAsset.AddAsset(t, data, sAddName + fieldInfo.Name, i, 1);
        }
    }

    /// <summary>
    /// Nested fields are recorded through the same data object, so their entries sit alongside the
    /// outer script's entries and are told apart only by the prefixed variable name.
    /// </summary>
    private void Save_Class(FieldInfo fieldInfo, AssetMappingData data, object script, List<UnityEngine.Object> list, string name)
    {
        object temp = fieldInfo.GetValue(script);
        //在多重嵌套时处理变量名
        //变量名之间以“+”进行分隔
        //根据“+”分割字符串分隔出字段名
        string sAddName = string.Empty;
        if (name != string.Empty)
        {
            sAddName = name + "+";
        }

        if (fieldInfo.FieldType.IsArray && temp != null)
        {
            // Only the first dimension is walked; each element is recursed with the same prefix,
            // so the prefix carries no element index.
            for (int i = ((Array)temp).GetLength(0), j = 0; j < i; j++)
            {
                object tempValue = ((Array)temp).GetValue(j);
                bool use = Save_ReCycle(data, tempValue, list, sAddName + fieldInfo.Name);
            }
        }
        else if (temp != null)
        {
            bool use = Save_ReCycle(data, temp, list, sAddName + fieldInfo.Name);
        }
    }
}
