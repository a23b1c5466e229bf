/*
 * Resets asset references held in a script object's fields to null through reflection, and walks
 * into nested objects as well. Clear classifies every field with ComponentAsset.CheckDataType and
 * hands it to a helper for that kind. Single fields and arrays are filtered by IsRegluarDataType,
 * lists are matched by TypeStringToInt to one of four asset types, and nested structures recurse
 * back into Clear. A GameObject reference is dropped only when ComponentAsset.IsPrefab accepts it,
 * so other GameObjects stay in place. Lists and arrays keep their length, and only their slots are
 * nulled.
 */
using System;
using UnityEngine;

public class Script_Clear
{
    public void Clear(object script)
    {
        eFieldProcessType processType = eFieldProcessType.UNKNOWN;
        string sVariableType = string.Empty;

        if (script == null)
            return;

        // Static fields are reflected as well as instance ones, so a static asset reference on the
        // type is also cleared.
        System.Reflection.FieldInfo[] fieldInfoArray = script.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

        foreach (var fieldInfo in fieldInfoArray)
        {
            // Fields marked NonSerialized are skipped unless they are public, so a public
            // NonSerialized field is still cleared.
            if (fieldInfo.IsNotSerialized && !fieldInfo.IsPublic)
                continue;
            // sVariableType is read only by the LIST_DATA branch, and any kind not matched below,
            // such as UNKNOWN, leaves the field untouched.
            processType = ComponentAsset.CheckDataType(fieldInfo, out sVariableType);

            switch (processType)
            {
                case eFieldProcessType.SINGLE_FIELD_DATA:
                    Clear_Field(fieldInfo, script);
                    break;
                case eFieldProcessType.ARRAY_DATA:
                    Clear_Array(fieldInfo, script);
                    break;
                case eFieldProcessType.LIST_DATA:
                    Clear_List(sVariableType, fieldInfo, script);
                    break;
                case eFieldProcessType.NESTED_STRUCTURE_DATA:
                    Clear_Class(fieldInfo, script);
                    break;
            }
        }
    }

    /// <summary>
    /// Nulls every list slot except a GameObject that IsPrefab rejects, and null slots stay null.
    /// Count is kept, so a list of three whose middle slot holds a non-prefab object ends as [null,
    /// obj, null].
    /// </summary>
    void ClearFieldPrefab<T>(System.Reflection.FieldInfo fieldInfo, object script) where T : UnityEngine.Object
    {
        System.Collections.Generic.List<T> list = null;
        bool canClear = true;

        list = (System.Collections.Generic.List<T>)fieldInfo.GetValue(script);

        if (list == null)
            return;

        for (int i = 0; i < list.Count; i++)
        {
            canClear = true;

            if (list[i] != null)
            {
                if (list[i].GetType() == typeof(GameObject))
                {
                    canClear = ComponentAsset.IsPrefab(list[i]);
                }
            }

            if (canClear)
                list[i] = (T)null;
        }
    }

    /// <summary>
    /// Nulls every slot of the List&lt;T&gt; without removing entries, so Count is kept, and a null
    /// list is left alone.
    /// </summary>
    void ClearField<T>(System.Reflection.FieldInfo fieldInfo, object script) where T : UnityEngine.Object
    {
        System.Collections.Generic.List<T> list = null;

        list = (System.Collections.Generic.List<T>)fieldInfo.GetValue(script);

        if (list == null)
            return;

        for (int i = 0; i < list.Count; i++)
        {
            list[i] = (T)null;
        }
    }

    /// <summary>
    /// TypeStringToInt codes 0 to 3 select Sprite, AudioClip, Material or GameObject lists, and any
    /// other code clears nothing. Only the GameObject list keeps non-prefab entries.
    /// </summary>
    void Clear_List(string sVariableType, System.Reflection.FieldInfo fieldInfo, object script)
    {
        switch (ComponentAsset.TypeStringToInt(sVariableType))
        {
            case 0:
                ClearField<Sprite>(fieldInfo, script);
                break;
            case 1:
                ClearField<AudioClip>(fieldInfo, script);
                break;
            case 2:
                ClearField<Material>(fieldInfo, script);
                break;
            case 3:
                ClearFieldPrefab<GameObject>(fieldInfo, script);
                break;
        }
    }

    /// <summary>
    /// The field value is read as object[]. The declared element type, not each element, decides
    /// whether the array is touched at all. Each element then goes through CheckCanClear, so
    /// non-prefab GameObjects survive.
    /// </summary>
    void Clear_Array(System.Reflection.FieldInfo fieldInfo, object script)
    {
        object[] dataArr = (object[])fieldInfo.GetValue(script);

        Type tType = fieldInfo.FieldType.GetElementType();

        if (dataArr == null)
            return;

        if (!ComponentAsset.IsRegluarDataType(tType))
        {
            return;
        }

        bool clearAble = true;

        for (int i = 0; i < dataArr.Length; i++)
        {
            clearAble = CheckCanClear(dataArr[i]);
            if (clearAble)
            {

                dataArr[i] = null;
            }
        }
    }

    /// <summary>
    /// Returns false only for a non-null GameObject that IsPrefab rejects. Nulls and types that
    /// IsRegluarDataType does not accept count as clearable.
    /// </summary>
    bool CheckCanClear(object obj)
    {
        bool canClear = true;

        if (obj == null)
            return canClear;

        if (ComponentAsset.IsRegluarDataType(obj.GetType()))
        {
            canClear = true;

            if (obj.GetType() == typeof(GameObject))
            {
                canClear = ComponentAsset.IsPrefab((GameObject)obj);
            }
        }

        return canClear;
    }

    /// <summary>
    /// A field of an accepted type is set to null, while a GameObject field keeps its value when it
    /// holds a non-prefab object. An empty GameObject field passes CheckCanClear as null and is set
    /// to null again.
    /// </summary>
    void Clear_Field(System.Reflection.FieldInfo fieldInfo, object script)
    {
        Type varType = fieldInfo.FieldType;

        if (!ComponentAsset.IsRegluarDataType(varType))
            return;

        bool canClear = true;

        if (varType == typeof(GameObject))
        {
            UnityEngine.Object obj = (UnityEngine.Object)fieldInfo.GetValue(script);
            canClear = CheckCanClear(obj);
        }

        if (canClear)
            fieldInfo.SetValue(script, null);
    }

    /// <summary>
    /// A non-array field recurses on its value, and Clear returns at once for null. For an array,
    /// only the length of the first dimension is used, and each element is cleared recursively.
    /// </summary>
    void Clear_Class(System.Reflection.FieldInfo fieldInfo, object script)
    {
        object data = fieldInfo.GetValue(script);

        if (!fieldInfo.FieldType.IsArray)
        {
            Clear(data);
        }
        else if (data != null)
        {
            for (int i = 0, size = ((Array)data).GetLength(0); i < size; i++)
            {
                object loopData = ((Array)data).GetValue(i);
                Clear(loopData);
            }
        }
    }
}
