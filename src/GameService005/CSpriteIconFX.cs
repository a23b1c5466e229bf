/*
 * Puts one prefab instance over each cell and switches each on or off by the win flags. It keeps
 * no reference to the rollers, so the reels stay visible underneath.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameService005
{
    public class CSpriteIconFX : MonoBehaviour, IIconFX
    {
        [SerializeField]
        private GameObject m_prefabSpriteIconFX;

        [SerializeField]
        private GameObject[] m_aryGoSpriteIconFX;

        public void init(int _iFrameNum, SlotRoller[] _AryRoller)
        {
            // Only the slot count is used; the roller array is ignored.
            m_aryGoSpriteIconFX = new GameObject[_iFrameNum];
            // 顯示在SlotMachine底下，所以其localScale要等於1
            transform.localScale = Vector3.one;
        }

        /// <summary>
        /// 產生中獎外框FX與Icon閃爍效果
        /// </summary>
        /// <param name="_iFeameIndex">不同的中獎編號</param>
        /// <param name="_goSlotUnit">要在哪個Icon上顯示FX與閃爍效果</param>
        public void instantiateFlashFrames(int _iFeameIndex, GameObject _goSlotUnit)
        {
            Vector3 vecParentWorld = _goSlotUnit.transform.position;

            m_aryGoSpriteIconFX[_iFeameIndex] = (GameObject)Instantiate(m_prefabSpriteIconFX, transform);
            Transform tfSpriteIconFX = m_aryGoSpriteIconFX[_iFeameIndex].transform;
            // 位置為Icon的"本地座標"，以區分Machine的"本地座標"
            tfSpriteIconFX.localPosition = transform.InverseTransformPoint(vecParentWorld) + new Vector3(0f, 2f, 0f);
            tfSpriteIconFX.localScale = Vector3.one;
        }

        /// <summary>
        /// 秀出中獎外框FX與Icon閃爍效果
        /// </summary>
        /// <param name="_bAryResult">哪個Icon中獎</param>        
        public void ShowFlashFrame(bool[] _bAryResult, int[] _iAryResult = null)
        {
            // A null flag array or a length mismatch leaves every instance as it was.
            if ((_bAryResult != null)
                && (m_aryGoSpriteIconFX.Length == _bAryResult.Length))
            {
                for (int i = 0; i < _bAryResult.Length; i++)
                {
                    if (_bAryResult[i])
                    {
                        m_aryGoSpriteIconFX[i].SetActive(true);
                    }
                    else
                    {
                        m_aryGoSpriteIconFX[i].SetActive(false);
                    }
                }
            }
        }

        public void CloseFlashFrame()
        {
            // Expects every slot to have been filled by instantiateFlashFrames.
            for (int i = 0; i < m_aryGoSpriteIconFX.Length; i++)
            {
                m_aryGoSpriteIconFX[i].SetActive(false);
            }
        }
    }
}
