/*
 * Builds a 3-by-5 set of line-effect images from the m_Line template, then plays or stops a sprite
 * animation on one of them by index. Init must run before openLine or closeLine, since both index
 * m_listImage and use the SpriteGroup and SpriteAnim that Init finds when they are not assigned.
 */
using Public;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GameService010
{
    public class DisplayObj : MonoBehaviour
    {
        public GameObject m_Line;

        [SerializeField]
        private SpriteAnim m_SpriteAni;

        private SpriteGroup m_SpriteGroup;

        private List<Image> m_listImage = new List<Image>();

        public void Init()
        {
            if (null == this.m_SpriteGroup)
            {
                this.m_SpriteGroup = (UnityEngine.Object.FindObjectOfType(typeof(SpriteGroup)) as SpriteGroup);
            }
            if (null == this.m_SpriteAni)
            {
                this.m_SpriteAni = (UnityEngine.Object.FindObjectOfType(typeof(SpriteAnim)) as SpriteAnim);
            }
            // Images are added row by row, so row i, column j sits at index i * 5 + j; each call
            // to Init appends 15 more.
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.m_Line);
                    gameObject.name = this.m_Line.name;
                    gameObject.transform.SetParent(base.transform);
                    gameObject.transform.localScale = Vector3.one;
                    gameObject.transform.localPosition = Vector3.zero;
                    // Columns are 172 apart and rows 168 apart, starting from (-346, 165); row 1,
                    // column 2 lands at (-2, -3).
                    gameObject.transform.localPosition = new Vector3(-346f, 165f, 0f) + new Vector3((float)(172 * j), -168f * i, 0f);
                    this.m_listImage.Add(gameObject.GetComponent<Image>());
                }
            }
        }

        public void openLine(int index)
        {
            this.m_listImage[index].enabled = true;
            // With no intro frames, the win effect loops at 1.5. Otherwise the intro frames play
            // before the win effect at 2, and the image is resized to the sprite's native size.
            if (this.m_SpriteGroup.getInitWinEffect.Length == 0)
            {
                this.m_SpriteAni.Play(this.m_listImage[index], this.m_SpriteGroup.getSprWinEffect, 1.5f, true);
            }
            else
            {
                this.m_SpriteAni.PlayWithInit(this.m_listImage[index], this.m_SpriteGroup.getInitWinEffect, this.m_SpriteGroup.getSprWinEffect, 2f);
                this.m_listImage[index].SetNativeSize();
            }
        }

        public void closeLine(int index)
        {
            this.m_listImage[index].enabled = false;
            this.m_SpriteAni.Stop(this.m_listImage[index], true);
        }
    }
}
