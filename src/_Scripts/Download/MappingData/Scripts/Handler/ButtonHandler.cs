/*
 * Handler link for Button components that use sprite-swap transitions. Save writes three asset
 * entries in the fixed order highlighted, pressed, disabled. Load reads them back as indices 0, 1
 * and 2, so both methods must keep that order. Buttons with any other transition are not recorded,
 * cleared or loaded, and they are not passed further down the chain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonHandler : Handler
{
    public ButtonHandler(Handler next)
        : base(next)
    {
    }
    public override void Clear(Component component)
    {
        Type type = component.GetType();

        if (type == typeof(Button))
        {
            Button button = (Button)component;

            if (button.transition == Selectable.Transition.SpriteSwap)
            {
                // A default SpriteState holds no sprites, so this empties every swap sprite at
                // once.
                button.spriteState = new SpriteState();
            }
        }
        else
        {
            this.ClearNext(component);
        }
    }

    public override void Load(Component component, AssetMappingData data)
    {
        if (data.eType == eMappingDataType.BUTTON)
        {
            Button button = (Button)component;

            // The transition is checked again at load time; if the button no longer uses sprite
            // swap, the saved record is ignored.
            if (button.transition == Selectable.Transition.SpriteSwap)
            {
                SpriteState state;

                // Because the state is built new, any swap sprite not set below stays empty
                // instead of keeping its current value.
                state = new SpriteState();
                state.highlightedSprite = (Sprite)ComponentAsset.GetObjectFromAssetResource(data.oListAsset[0].sName);
                state.pressedSprite = (Sprite)ComponentAsset.GetObjectFromAssetResource(data.oListAsset[1].sName);
                state.disabledSprite = (Sprite)ComponentAsset.GetObjectFromAssetResource(data.oListAsset[2].sName);

                button.spriteState = state;
            }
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

        if (type == typeof(Button))
        {
            Button button = component as Button;

            if (button.transition == Selectable.Transition.SpriteSwap)
            {
                data = new AssetMappingData();
                data.sComponentName = component.name;
                data.sGameObjectPath = component.transform.GetPath();
                data.eType = eMappingDataType.BUTTON;

                SpriteState state = button.spriteState;

                // The call order fixes the indices Load reads; null sprites still take their slot.
                ComponentAsset.AddAsset(state.highlightedSprite, data, "highlightedSprite");
                ComponentAsset.AddAsset(state.pressedSprite, data, "pressedSprite");
                ComponentAsset.AddAsset(state.disabledSprite, data, "disabledSprite");

                if (list != null)
                {
                    list.AddUnique(state.highlightedSprite);
                    list.AddUnique(state.pressedSprite);
                    list.AddUnique(state.disabledSprite);
                }

                ComponentAsset.m_listMappingObjects.Add(component);
                return data;
            }
            else
            {
                // Returns null here instead of calling DoNext, so a Button never reaches later
                // handlers.
                return null;
            }
        }
        else
        {
            return DoNext(component, list);
        }

    }
}
