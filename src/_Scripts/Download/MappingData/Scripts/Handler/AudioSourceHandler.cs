/*
 * Handler link for AudioSource components: Save records the clip's name as the only asset entry,
 * and Clear removes the clip. Load assigns the object registered under that name in
 * ComponentAsset's resource dictionary. Any other component is passed to the next handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AudioSourceHandler : Handler
{
    public AudioSourceHandler(Handler next)
        : base(next)
    {
    }
    public override void Clear(Component component)
    {
        Type type = component.GetType();

        if (type == typeof(AudioSource))
        {
            AudioSource source = (AudioSource)component;
            source.clip = null;
        }
        else
        {
            this.ClearNext(component);
        }
    }

    public override void Load(Component component, AssetMappingData data)
    {
        // Dispatches on the saved record's type rather than the component's, so the component must
        // be an AudioSource or the cast throws.
        if (data.eType == eMappingDataType.AUDIOSOURCE)
        {
            AudioSource source = (AudioSource)component;
            // Entry 0 is the only one Save writes; a clip that was null when saved has an empty
            // name and loads back as null.
            source.clip = (AudioClip)ComponentAsset.GetObjectFromAssetResource(data.oListAsset[0].sName);
        }
        else
        {
            this.LoadNext(component, data);
        }
    }

    public override AssetMappingData Save(Component component, List<UnityEngine.Object> list)
    {
        AssetMappingData data = null;
        Type type = component.GetType();

        if (type == typeof(AudioSource))
        {
            data = new AssetMappingData();
            data.sGameObjectPath = component.transform.GetPath();
            data.sComponentName = component.name;

            AudioSource source = component as AudioSource;

            data.eType = eMappingDataType.AUDIOSOURCE;
            ComponentAsset.AddAsset(source.clip, data, "audioClip");

            if (list != null)
            {
                list.AddUnique(source.clip);
            }

            ComponentAsset.m_listMappingObjects.Add(component);
            return data;
        }
        else
        {
            return DoNext(component, list);
        }

    }
}
