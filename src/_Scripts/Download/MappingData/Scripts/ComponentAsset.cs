/*
 * Static helpers and shared state that the component handlers use to turn scene components into
 * AssetMappingData records and back. On save, a handler calls AddAsset once per asset slot, which
 * stores the asset's name with the copy suffix removed by getRealName. It also appends the
 * component to m_listMappingObjects. On load, handlers pass those names to
 * GetObjectFromAssetResource, which looks them up in _dictionaryResources, so the dictionary must
 * already hold the objects under the same names or every lookup yields null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ComponentAsset
{
    #region [CONSTANTS]
    static private Dictionary<string, UnityEngine.Object> m_dictionaryResources;
    /// <summary>
    /// Each handler's Save appends the component it recorded; nothing in this class removes
    /// entries, so the list keeps growing across saves.
    /// </summary>
    public static List<UnityEngine.Object> m_listMappingObjects = new List<UnityEngine.Object>();

    /// <summary>
    /// The position in this array is the number TypeStringToInt returns, so "Sprite" is 0 and
    /// "GameObject" is 3; reordering the array changes those numbers.
    /// </summary>
    private static string[] TypeStringName = { "Sprite", "AudioClip", "Materail", "GameObject" };
    #endregion

    #region [PROPERTY]
    /// <summary>
    /// The getter creates the dictionary on first read, so callers never get null; after a null is
    /// assigned, the next read starts a new empty dictionary.
    /// </summary>
    public static Dictionary<string, UnityEngine.Object> _dictionaryResources
    {
        get
        {
            if (m_dictionaryResources == null)
                m_dictionaryResources = new Dictionary<string, UnityEngine.Object>();
            return m_dictionaryResources;
        }
        set { m_dictionaryResources = value; }
    }
    #endregion
    #region [STATIC FUNCTION]
    /// <summary>
    /// Strips the suffix Unity adds to copies and instances. If the name has a space, only its
    /// first word is kept, so "Panel (Clone)" gives "Panel" and "Blue Panel (Instance)" gives
    /// "Blue". Otherwise the name is cut at the first '(', so "Panel(Clone)" gives "Panel".
    /// </summary>
    public static string getRealName(string str)
    {
        if (str.Contains("(Instance)") || str.Contains("(Clone)") || str.Contains("(clone)"))
        {
            string[] aList = str.Split(' ');
            if (aList.Length > 1)
                str = aList[0];
            else
            {
                int aCloneIndex = str.IndexOf('(');
                str = str.Substring(0, aCloneIndex);
            }
        }
        return str;
    }
    /// <summary>
    /// Appends exactly one MComponent per call, so the order of calls fixes each asset's index,
    /// which the Load methods read back by position. A null asset still takes its slot, which keeps
    /// later indices aligned.
    /// </summary>
    public static void AddAsset(UnityEngine.Object obj, AssetMappingData data, String sVariableName, int index = 0, int type = 0)
    {
        if (obj != null)
        {
            MComponent component = new MComponent();
            component.sVariableName = sVariableName;
            component.iIndex = index;
            component.iType = type;
            string objName = string.Empty;
            if (obj != null)
            {
                objName = getRealName(obj.name);
            }
            component.sName = objName;

            data.oListAsset.Add(component);
        }
        else
        {
            // Default entry with an empty sName and -1 index and type, so loading it yields null
            // from GetObjectFromAssetResource.
            MComponent component = new MComponent();
            data.oListAsset.Add(component);
        }
    }

    /// <summary>
    /// Returns null rather than throwing for a null, empty or unknown name; reading through the
    /// property guarantees the dictionary exists.
    /// </summary>
    public static UnityEngine.Object GetObjectFromAssetResource(string str)
    {
        UnityEngine.Object result = null;

        if (str != null && str != string.Empty)
        {
            if (_dictionaryResources.ContainsKey(str))
            {
                result = _dictionaryResources[str];
            }
        }
        else
            result = null;
        return result;
    }

    /// <summary>
    /// Linear, case-sensitive search that returns the first matching index, or -1 when nothing
    /// matches; for example "AudioClip" gives 1.
    /// </summary>
    public static int TypeStringToInt(string sVariableType)
    {
        int result = -1;
        int i = 0, size = TypeStringName.Length;

        for (; i < size; i++)
        {
            if (TypeStringName[i].Equals(sVariableType))
            {
                result = i;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Enum values without a case here return null; SCRIPT maps to the MonoBehaviour base type, not
    /// to a concrete script type.
    /// </summary>
    public static Type ConverseDataType(eMappingDataType type)
    {
        Type _type = null;

        switch (type)
        {
            case eMappingDataType.BUTTON:
                _type = typeof(Button);
                break;
            case eMappingDataType.IMAGE:
                _type = typeof(Image);
                break;
            case eMappingDataType.SCRIPT:
                _type = typeof(MonoBehaviour);
                break;
            case eMappingDataType.MESHRENDERER:
                _type = typeof(MeshRenderer);
                break;
            case eMappingDataType.AUDIOSOURCE:
                _type = typeof(AudioSource);
                break;
            case eMappingDataType.PREFAB:
                _type = typeof(GameObject);
                break;
            case eMappingDataType.SPRITE_RENDERER:
                _type = typeof(SpriteRenderer);
                break;
        }

        return _type;
    }

    /// <summary>
    /// Generic types are split on the backtick of their ToString form. List&lt;Sprite&gt; prints as
    /// System.Collections.Generic.List`1[UnityEngine.Sprite], so the part before the backtick ends
    /// in "List" and gives LIST_DATA. The part after it ends in "Sprite]", which is trimmed to
    /// "Sprite". Any other generic stays UNKNOWN but still reports that trimmed name.
    /// </summary>
    public static eFieldProcessType CheckDataType(System.Reflection.FieldInfo fieldInfo, out string typeName)
    {
        eFieldProcessType eType = eFieldProcessType.UNKNOWN;
        string sType = fieldInfo.FieldType.ToString();
        string[] splitStr = sType.Split('`');
        string sVariableType = string.Empty;
        Type fieldType = fieldInfo.FieldType;

        if (splitStr.Length > 1)
        {
            string[] _splitStr2 = splitStr[0].Split('.');
            string sTime = _splitStr2[_splitStr2.Length - 1];

            string[] _splitStr = splitStr[1].Split('.');
            sVariableType = _splitStr[_splitStr.Length - 1];
            sVariableType = sVariableType.Substring(0, sVariableType.Length - 1);

            if (sTime.Contains("List"))
            {
                eType = eFieldProcessType.LIST_DATA;
            }
        }
        else
        {
            // Classes and structs from a module whose name contains "CSharp.dll" count as nested
            // data; enums do not, because their BaseType is System.Enum.
            if (fieldType.BaseType == typeof(System.ValueType) && fieldType.Module.Name.Contains("CSharp.dll"))
            {
                eType = eFieldProcessType.NESTED_STRUCTURE_DATA;
                sVariableType = fieldInfo.FieldType.Name;  //Assembly-CSharp.dll
            }
            else if (fieldType.Module.Name.Contains("CSharp.dll") && fieldType.BaseType == typeof(object))
            {
                eType = eFieldProcessType.NESTED_STRUCTURE_DATA;
                sVariableType = fieldInfo.FieldType.Name; //Assembly-CSharp.dll
            }
            else if (!fieldInfo.FieldType.IsArray)
            {
                sVariableType = fieldInfo.FieldType.Name;
                if (IsRegluarDataType(fieldInfo.FieldType))
                {
                    eType = eFieldProcessType.SINGLE_FIELD_DATA;
                }
            }
            else
            {
                // For arrays the element type decides the category, but typeName is the array
                // type's own Name, such as "Sprite[]".
                Type arrayDataType = fieldInfo.FieldType.GetElementType();

                if (arrayDataType == typeof(System.ValueType))
                {
                    eType = eFieldProcessType.NESTED_STRUCTURE_DATA;
                }
                else if (arrayDataType.Module.Name.Contains("CSharp.dll")
                    && (arrayDataType.BaseType == typeof(System.Object) || arrayDataType.BaseType == typeof(System.ValueType)))
                {
                    if (arrayDataType.IsNested)
                        eType = eFieldProcessType.NESTED_STRUCTURE_DATA;
                    else
                        eType = eFieldProcessType.UNKNOWN;
                }
                else if (IsRegluarDataType(arrayDataType))
                {
                    eType = eFieldProcessType.ARRAY_DATA;
                }

                sVariableType = fieldInfo.FieldType.Name;
            }
        }

        typeName = sVariableType;
        return eType;
    }

    /// <summary>
    /// Uses exact type checks, except that a script qualifies when its direct base class is
    /// MonoBehaviour; a script two levels down returns false here, although ScriptHandler accepts
    /// it.
    /// </summary>
    public static bool IsRegularComponent(Type type)
    {
        bool result = false;

        if (type == typeof(Image))
        {
            result = true;
        }
        else if (type == typeof(Button))
        {
            result = true;
        }
        else if (type.BaseType == typeof(MonoBehaviour))
        {
            result = true;
        }
        else if (type == typeof(MeshRenderer))
        {
            result = true;
        }
        else if (type == typeof(AudioSource))
        {
            result = true;
        }
        else if (type == typeof(SpriteRenderer))
        {
            result = true;
        }
        else if (type == typeof(GameObject))
        {
            result = true;
        }

        return result;
    }

    public static bool IsRegluarDataType(Type type)
    {
        bool result = false;

        if (type == typeof(Sprite))
        {
            result = true;
        }
        else if (type == typeof(AudioClip))
        {
            result = true;
        }
        else if (type == typeof(Material))
        {
            result = true;
        }
        else if (type == typeof(GameObject))
        {
            result = true;
        }

        return result;
    }

    public static bool IsPrefab(UnityEngine.Object obj)
    {
        bool result = false;

        return result;
    }
    #endregion
}

/// <summary>
/// One recorded asset slot; the default values mark a slot that was written for a null asset.
/// </summary>
[System.Serializable]
public class MComponent
{
    [SerializeField]
    public string sVariableName = string.Empty;
    [SerializeField]
    public int iIndex = -1;
    [SerializeField]
    public int iType = -1;
    [SerializeField]
    public string sName = string.Empty;
}

public class MappingComponent
{
    [SerializeField]
    private UnityEngine.Component m_oComponet;
    [SerializeField]
    private string m_sAssetName;
}
[System.Serializable]
public class MappingDB : ScriptableObject
{
    [SerializeField]
    public List<AssetMappingData> m_List = new List<AssetMappingData>();
}
