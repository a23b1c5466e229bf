/*
 * Handles SpriteRenderer components in a chain of handlers: Clear strips a renderer's sprite and
 * texture, Load restores sprite and material from the asset names in an AssetMappingData record,
 * and Save builds such a record from a live renderer. Each method acts only when the component's
 * exact type, or the record's eType, is SpriteRenderer, and otherwise forwards the call to the
 * next handler given at construction. Load expects the sprite name at oListAsset index 0 and the
 * material name at index 1, the order in which Save passes them to ComponentAsset.AddAsset.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SpriteRendererHandler : Handler
{
    public SpriteRendererHandler(Handler next) : base(next)
    {
    }

    public override void Clear(Component component)
    {
        // Exact runtime type comparison, so a subclass of SpriteRenderer falls through to
        // ClearNext.
        Type type = component.GetType();
        //===============================
        if (type == typeof(SpriteRenderer))
        {
            SpriteRenderer sr = (SpriteRenderer)component;
            sr.sprite = null;
            //根据图片纹理加载材质
            if (sr.sharedMaterial != null)
            {
                // Clearing the texture on the shared material affects every renderer using that
                // same material.
                sr.sharedMaterial.mainTexture = null;
            }
            else
            {
                // With no material assigned, a new Sprites/Default material is created, so the
                // renderer still ends up with a material whose texture is null.
                sr.sharedMaterial = new Material(Shader.Find("Sprites/Default"));
                sr.sharedMaterial.mainTexture = null;
            }
        }
        else
        {
            ClearNext(component);
        }
        //================================
    }

    public override void Load(Component component, AssetMappingData data)
    {
        // The record must be tagged SPRITE_RENDERER and have a non-null first asset entry;
        // otherwise it goes to LoadNext, even if the component is a SpriteRenderer.
        if (data.eType == eMappingDataType.SPRITE_RENDERER && data.oListAsset != null && data.oListAsset[0] != null)
        {
            ((SpriteRenderer)component).sprite = (Sprite)ComponentAsset.GetObjectFromAssetResource(data.oListAsset[0].sName);
            //modify 2015.02.09 ===============
            ///在编辑器创建的精灵会设置一个默认材质，但游戏版的解析为空，可能是在解析时有问题
            Material material = (Material)ComponentAsset.GetObjectFromAssetResource(data.oListAsset[1].sName);
            //加载时容错，如果找不到材质文件，赋予默认材质
            if (material == null)
            {
                material = new Material(Shader.Find("Sprites/Default"));
            }
            ((SpriteRenderer)component).material = material;
            //=================================
        }
        else
        {
            LoadNext(component, data);
        }
    }

    public override AssetMappingData Save(Component component, List<UnityEngine.Object> list)
    {
        //=======================================
        AssetMappingData data = null;

        Type type = component.GetType();

        bool isShow = true;

        if (type == typeof(SpriteRenderer))
        {
            data = new AssetMappingData();
            data.sComponentName = component.name;
            data.sGameObjectPath = component.transform.GetPath();

            SpriteRenderer sr = (SpriteRenderer)component;

            data.eType = eMappingDataType.SPRITE_RENDERER;

            // A renderer without a sprite yields null rather than a record, and the call does not
            // go on to the next handler.
            if (sr != null && sr.sprite != null)
            {
                //record sprite
                //record material
                if (sr.sharedMaterial != null)
                {
                    //20150323 修正材质名由于带有编号，依赖Resources，Standalone两种方式的加载方式不同。
                    sr.sharedMaterial.name = ComponentAsset.getRealName(sr.sharedMaterial.name);
                }

                ComponentAsset.AddAsset(sr.sprite, data, "sprite", 0, 0);
                ComponentAsset.AddAsset(sr.sharedMaterial, data, "material", 0, 0);

                if (list != null)
                {
                    list.AddUnique(sr.sprite);
                    if (!isShow)
                    {
                        list.AddUnique(sr.sharedMaterial);
                    }
                }

                // The component is also kept in ComponentAsset's shared mapping list alongside the
                // returned record.
                ComponentAsset.m_listMappingObjects.Add(component);

                return data;
            }
            else
            {
                return null;
            }
        }
        else
        {
            return DoNext(component, list);
        }
    }
}
