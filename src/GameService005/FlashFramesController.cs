/*
 * Highlights winning cells with two layered effects per cell: a frame animation fed with
 * SpriteCollection's flash-frame sprites and a pulsing FlashImage. init sizes the arrays,
 * instantiateFlashFrames fills one index per cell under the two containers, and ShowFlashFrame and
 * CloseFlashFrame switch both effects of a cell together. The rollers passed to init are not used,
 * so reels stay visible.
 */
using UnityEngine;
using Utility;
using UnityEngine.UI;

namespace GameService005
{
    /// <summary>
    /// 管理Icon符號閃爍效果
    /// </summary>
    public class FlashFramesController : MonoBehaviour, IIconFX
    {
        [SerializeField]
        private GameObject frameGameObject;     //外框FX的物件

        [SerializeField]
        private GameObject flashImageGameObject;        //Icon閃爍效果的物件

        [SerializeField]
        private Transform m_tfFrames;       //外框的容器

        [SerializeField]
        private Transform m_tfFlashImages;      //Icon閃爍效果的容器

        SpriteAnimation[] frames;       //外框FX
        FlashImage[] flashImages;       //閃爍效果

        /// <summary>
        /// 1.初始化中獎外框FX
        /// 2.初始化中獎Icon的閃爍效果
        /// </summary>
        public void init(int _iFrameNum, SlotRoller[] _AryRoller)
        {
            // Both arrays share one index, filled together, so frames[i] and flashImages[i] belong
            // to the same cell.
            frames = new SpriteAnimation[_iFrameNum];
            flashImages = new FlashImage[_iFrameNum];

            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one;
        }

        /// <summary>
        /// 產生中獎外框FX與Icon閃爍效果
        /// </summary>
        /// <param name="_iFeameIndex">不同的中獎編號</param>
        /// <param name="_goSlotUnit">要在哪個Icon上顯示FX與閃爍效果</param>
        public void instantiateFlashFrames(int _iFeameIndex, GameObject _goSlotUnit)
        {
            Vector3 pos_world = _goSlotUnit.transform.position;

            //初始化外框FX
            GameObject _goFrame = (GameObject)Instantiate(frameGameObject, m_tfFrames);
            Transform _tf = _goFrame.transform;
            // Each effect goes under its own container, with the cell's world position converted
            // into that container's local space.
            _tf.localPosition = m_tfFrames.InverseTransformPoint(pos_world);
            _tf.localScale = Vector3.one;
            frames[_iFeameIndex] = _goFrame.GetComponent(typeof(SpriteAnimation)) as SpriteAnimation;
            // The frame animation gets the shared flash-frame sprites.
            frames[_iFeameIndex].spriteArray = SpriteCollection.instance.flashFrameIcons;

            //初始化Icon閃爍效果
            GameObject _goFlash = (GameObject)Instantiate(flashImageGameObject, m_tfFlashImages);
            Transform _tfFlash = _goFlash.transform;
            _tfFlash.localPosition = m_tfFlashImages.InverseTransformPoint(pos_world);
            _tfFlash.localScale = Vector3.one;
            flashImages[_iFeameIndex] = _goFlash.GetComponent(typeof(FlashImage)) as FlashImage;
        }

        /// <summary>
        /// 秀出中獎外框FX與Icon閃爍效果
        /// </summary>
        /// <param name="index"></param>        
        public void ShowFlashFrame(bool[] index, int[] _iAryResult = null)
        {
            // Returns when init has not run; otherwise it loops over index.Length, so the flag
            // array must not be longer than the number of cells.
            if (frames == null)
            {
                return;
            }
            for (int i = 0; i < index.Length; i++)
            {
                if (index[i])
                {
                    frames[i].SetEnable();
                    flashImages[i].SetEnable();
                }
                else
                {
                    frames[i].SetDisable();
                    flashImages[i].SetDisable();
                }
            }
        }

        /// <summary>
        /// 隱藏中獎外框FX與Icon閃爍效果
        /// </summary>
        public void CloseFlashFrame()
        {
            // Does nothing until init has allocated both arrays.
            if (frames == null)
            {
                return;
            }
            if (flashImages == null)
            {
                return;
            }
            for (int i = 0; i < frames.Length; i++)
            {
                frames[i].SetDisable();
                flashImages[i].SetDisable();
            }
        }
    }
}
