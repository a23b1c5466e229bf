// TEMP Stand-in for Material.color, only until the Unity stand-in's Material has it (drop this file at merge): the colour DOFade moves, kept beside each material.
using System.Runtime.CompilerServices;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TempMaterialColor
    {
        static readonly ConditionalWeakTable<Material, StrongBox<Color>> s_colors = new ConditionalWeakTable<Material, StrongBox<Color>>();
        extension(Material m)
        {
            public Color color
            {
                get { return s_colors.GetValue(m, _ => new StrongBox<Color>(Color.white)).Value; }
                set { s_colors.GetValue(m, _ => new StrongBox<Color>(Color.white)).Value = value; }
            }
        }
    }
}
