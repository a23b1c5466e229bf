using UnityEngine;
using System.Collections.Generic;

public static class ExtensionMethods
{
    public static string GetPath(this Transform current)
    {
        if (current.parent == null)
            return "/" + current.name;
        return current.parent.GetPath() + "/" + current.name;
    }

    public static string GetPath(this Component component)
    {
        return component.transform.GetPath() + "/" + component.GetType().ToString();
    }

    public static void AddUnique(this List<Object> list, Object obj)
    {
        string sName = string.Empty;
        string sLastName = string.Empty;
        bool isExist = false;
        bool isChanged = false;
        
        int iNameIndex = 0;

        if (obj != null)
        {
            if (!list.Contains(obj))
            {
                sName = obj.name;
                sLastName = sName;

                iNameIndex = 0;

                do
                {
                    sName = sLastName;
                    
                    isExist = list.CheckName(sName);                    
                    sLastName = obj.name + iNameIndex.ToString("00");
                    
                    if (isExist)
                    {
						#if UNITY_EDITOR
                        isChanged = true;
                        Debug.LogError("发生重名，进行更名:" + sName + ",对象名称：" + obj.name);
                        Debug.LogError("new Name:" + sLastName);
						#endif
                        iNameIndex++;
                    }
                } while (isExist);

                if (isChanged)
                {
					#if UNITY_EDITOR
                    Debug.LogError("发生重名，进行更名:" + sName + ",对象名称：" + obj.name);
                    Debug.LogError("new Name:" + sLastName);
					#endif
                }

                list.Add(obj);
            }
        }
    }

    private static bool CheckName(this List<Object> list, string sName)
    {
        bool isExist = false;
        //检查作为主键的对象名
        //is exist
        for (int i = 0; i < list.Count; i++)
        {
            if (sName == list[i].name)
            {
                isExist = true;

                break;
            }
        }

        return isExist;
    }

    //for asset_dictionary
    public static void AddItem(this Dictionary<string, List<Object>> list, Object value)
    {
        string name = string.Empty;

        if (value != null)
        {
            name = value.name;

            if (list.ContainsKey(name))
            {
                List<Object> tempObject = list[name];
                if (!tempObject.Contains(value))
                {
                    tempObject.Add(value);
                }
            }
            else
            {
                List<Object> tempObject = new List<Object>();
                tempObject.Add(value);
                list[name] = tempObject;
            }
        }
    }

    //for component_dictionary
    public static void AddItem(this Dictionary<string, List<Object>> list, string key, Object value)
    {
        if (value != null)
        {
            if (list.ContainsKey(key))
            {
                List<Object> tempObject = list[key];
                if (!tempObject.Contains(value))
                {
                    tempObject.Add(value);
                }
            }
            else
            {
                List<Object> tempObject = new List<Object>();
                tempObject.Add(value);
                list[key] = tempObject;
            }
        }
    }

    public static bool AddItem(this List<AssetMappingData> list, AssetMappingData data)
    {
        if (list == null)
        {
            return false;
        }

        bool notExist = true;

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].sComponentName == data.sComponentName)
            {
                if (list[i].EqualContent(data))
                {
                    notExist = false;
                    break;
                }
            }
        }

        if (notExist)
        {
            list.Add(data);
        }

        return notExist;
    }

    public static bool EqualContent(this AssetMappingData obj, AssetMappingData data)
    {
        if (obj.sTypeName != data.sTypeName
                || obj.sGameObjectPath != data.sGameObjectPath
                || obj.eType != data.eType)
        {
            return false;
        }

        bool isEuqal = true;

        List<MComponent> l1 = obj.oListAsset;
        List<MComponent> l2 = data.oListAsset;

        MComponent data1;
        MComponent data2;

        if (l1.Count != l2.Count)
        {
            return false;
        }

        for (int i = 0; i < obj.oListAsset.Count; i++)
        {
            data1 = l1[i];
            data2 = l2[i];
            if (data1.iIndex != data2.iIndex
                || data1.iType != data2.iType
                || data1.sName != data2.sName
                || data1.sVariableName != data2.sVariableName)
            {
                isEuqal = false;
                break;
            }
        }

        return isEuqal;
    }
}
