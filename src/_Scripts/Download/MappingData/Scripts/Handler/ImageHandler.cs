/*
 * Handler link for Image components, storing a sprite and a material as entries 0 and 1. Save
 * strips the copy suffix from the material's name and writes both entries only when one of its two
 * stage flags is false. Otherwise it returns null without passing the component on. Clear empties
 * both fields, and Load restores them by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ImageHandler : Handler
{
    public ImageHandler(Handler next)
        : base(next)
    {
    }
    public override void Clear(Component component)
    {
        Type type = component.GetType();

        if (type == typeof(Image))
        {
            Image image = (Image)component;
            image.sprite = null;
            image.material = null;
        }
        else
        {
            this.ClearNext(component);
        }
    }

    public override void Load(Component component, AssetMappingData data)
    {
        Sprite sprite = null;

        // The guard checks only the list and its first entry, but index 1 is read as well, so the
        // record must carry both entries Save writes.
        if (data.eType == eMappingDataType.IMAGE && data.oListAsset != null && data.oListAsset[0] != null)
        {
            Image image = (Image)component;

            sprite = (Sprite)ComponentAsset.GetObjectFromAssetResource(data.oListAsset[0].sName);
            image.sprite = sprite;

            Material material = (Material)ComponentAsset.GetObjectFromAssetResource(data.oListAsset[1].sName);
            image.material = material;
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

        if (type == typeof(Image))
        {
            bool bIsStage = true;
            bool bMaterialIsStage = true;
            data = new AssetMappingData();
            data.sComponentName = component.name;
            data.sGameObjectPath = component.transform.GetPath();

            Image image = component as Image;

            data.eType = eMappingDataType.IMAGE;
            string sPath = string.Empty;

            if (image.material != null)
            {
                // Renames the material object itself, not just the saved record.
                image.material.name = ComponentAsset.getRealName(image.material.name);
            }

            // Both entries go into oListAsset whenever this branch runs; each flag decides only
            // whether its asset is also added to list.
            if (!bIsStage || !bMaterialIsStage)
            {
                ComponentAsset.AddAsset(image.sprite, data, "sprite");
                ComponentAsset.AddAsset(image.material, data, "material");
                ComponentAsset.m_listMappingObjects.Add(component);

                if (list != null)
                {
                    if (!bIsStage)
                        list.AddUnique(image.sprite);
                    if (!bMaterialIsStage)
                        list.AddUnique(image.material);
                }

                return data;
            }
            else
                return null;
        }
        else
        {
            return DoNext(component, list);
        }
    }
}
