/*
 * Handler link for scripts: it matches components whose class derives from MonoBehaviour one or
 * two levels deep. It hands the work to new Script_Clear and Script_Save objects. Load instead
 * matches on a saved eType of SCRIPT and uses Script_Load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class ScriptHandler : Handler
{
    public ScriptHandler(Handler next)
        : base(next)
    {
    }
    public override void Clear(Component component)
    {
        // For example, Foo : MonoBehaviour matches through its base and Bar : Foo through its
        // base's base, but a class derived from Bar is passed on.
        Type type = component.GetType().BaseType;
        Type baseType = type.BaseType;

        if (type == typeof(MonoBehaviour) || baseType == typeof(MonoBehaviour))
        {
            Script_Clear clear = new Script_Clear();
            clear.Clear(component);
        }
        else
        {
            this.ClearNext(component);
        }
    }

    public override void Load(Component component, AssetMappingData data)
    {
        Type type = component.GetType().BaseType;
        Type baseType = type.BaseType;

        if (data.eType == eMappingDataType.SCRIPT)
        {
            Script_Load load = new Script_Load();
            load.Load(component, data);
        }
        else
        {
            this.LoadNext(component, data);
        }
    }

    public override AssetMappingData Save(Component component, List<UnityEngine.Object> list)
    {
        Type type = component.GetType().BaseType;
        Type baseType = type.BaseType;

        if (type == typeof(MonoBehaviour) || baseType == typeof(MonoBehaviour))
        {

            Script_Save save = new Script_Save();
            // The result of Script_Save is returned as is, so even a null result ends the chain
            // here.
            return save.Save(component, list);
        }
        return DoNext(component, list);
    }
}
