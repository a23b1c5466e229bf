/*
 * UI mesh effect whose ModifyMesh leaves the vertex data as it is.
 */
using UnityEngine.UI;

namespace UITools.Effect
{
    /// <summary>
    /// 圖片上掃過的光澤特效：啟用時顯示，停用時消失(光澤在著色器裡畫，網格不變)
    /// </summary>
    public class ShinyEffectForUGUI : BaseMeshEffect
    {
        public override void ModifyMesh(VertexHelper vh)
        {
        }
    }
}
