/*
 * Handler link for MeshRenderer components, storing one material as the single asset entry
 * "MeshMaterial". Save records it, Clear empties it, and Load assigns the object registered under
 * its name. Other components go to the next handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MeshRendererHandler : Handler
{
    public MeshRendererHandler(Handler next)
        : base(next)
    {
    }
    public override void Clear(Component component)
    {
        Type type = component.GetType();

        if (type == typeof(MeshRenderer))
        {
            MeshRenderer meshRenderer = (MeshRenderer)component;
            // Setting material to null leaves the renderer with no assigned material.
            meshRenderer.material = null;
        }
        else
        {
            this.ClearNext(component);
        }
    }

    public override void Load(Component component, AssetMappingData data)
    {
        if (data.eType == eMappingDataType.MESHRENDERER)
        {
            MeshRenderer meshrenderer = (MeshRenderer)component;
            // Reads entry 0, the only one Save writes; an empty name loads as a null material.
            meshrenderer.material = (Material)ComponentAsset.GetObjectFromAssetResource(data.oListAsset[0].sName);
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

        if (type == typeof(MeshRenderer))
        {
            data = new AssetMappingData();
            data.sGameObjectPath = component.transform.GetPath();
            data.sComponentName = component.name;

            MeshRenderer meshRenderer = component as MeshRenderer;

            data.eType = eMappingDataType.MESHRENDERER;
            // Reads sharedMaterial because reading material would make Unity create a per-renderer
            // copy of the material.
            ComponentAsset.AddAsset(meshRenderer.sharedMaterial, data, "MeshMaterial");

            if (list != null)
            {
                list.AddUnique(meshRenderer.sharedMaterial);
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
