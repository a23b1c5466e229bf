using UnityEngine;
using UnityEngine.UI;
using Utility;

namespace GameService005
{
    /// <summary>
    /// 使用CGame47UnitIconFX實作的管理器
    /// </summary>
    public class CGame47IconFX : MonoBehaviour, IIconFX
    {
        /// <summary>
        /// 預置物: 動畫部份
        /// </summary>
        [SerializeField]
        private GameObject m_prefabUnitIconFX;

        [SerializeField]
        private GameObject m_prefabFakeIcon;

        [SerializeField]
        private Transform m_tfFakeIcons;

        /// <summary>
        /// 保存中獎部份
        /// </summary>
        CGame47UnitIconFX[] m_aryIconFX;

        /// <summary>
        /// 如果不中獎的Icon(隱藏Icon)，要用替身頂替，否則因隱藏而導致空窗期
        /// </summary>
        SlotRoller[] m_AryRoller;
        Image[] m_aryFakeIcon;
        private Sprite[] m_sprAryIcon;

        #region Interface
        public void init(int _iFrameNum, SlotRoller[] _AryRoller)
        {
            // Both arrays are sized to _iFrameNum, and every index has to be filled by
            // instantiateFlashFrames before ShowFlashFrame or CloseFlashFrame runs.
            m_aryIconFX = new CGame47UnitIconFX[_iFrameNum];
            m_aryFakeIcon = new Image[_iFrameNum];

            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one;

            m_AryRoller = _AryRoller;
            m_sprAryIcon = SpriteCollection.instance.slotIcons;
        }

        public void instantiateFlashFrames(int _iFeameIndex, GameObject _goSlotUnit)
        {
            //產生特效Icon
            GameObject _goIconFX = (GameObject)Instantiate(m_prefabUnitIconFX, transform);
            Transform _tfIconFX = _goIconFX.transform;
            _tfIconFX.localScale = Vector3.one;
            // The cell's world position is converted into this object's local space, so the effect
            // sits over the cell whatever scale or offset the parents have.
            _tfIconFX.localPosition = transform.InverseTransformPoint(_goSlotUnit.transform.position);   // Icon在本地的座標
            m_aryIconFX[_iFeameIndex] = _goIconFX.GetComponent(typeof(CGame47UnitIconFX)) as CGame47UnitIconFX;
            m_aryIconFX[_iFeameIndex].initFX();

            //產生底下維持同一個icon的替身
            GameObject _goFakeIcon = (GameObject)Instantiate(m_prefabFakeIcon, m_tfFakeIcons);
            m_aryFakeIcon[_iFeameIndex] = _goFakeIcon.GetComponent(typeof(Image)) as Image;
            RectTransform _tfFakeIcon = m_aryFakeIcon[_iFeameIndex].rectTransform;
            _tfFakeIcon.localScale = Vector3.one;
            _tfFakeIcon.localPosition = m_tfFakeIcons.InverseTransformPoint(_goSlotUnit.transform.position);
            m_aryFakeIcon[_iFeameIndex].enabled = false;
        }

        public void ShowFlashFrame(bool[] _bAryResult, int[] _iAryResult = null)
        {
            print("_bAryResult = " + CArrays.ToString(_bAryResult));
            print("_iAryResult = " + CArrays.ToString(_iAryResult));
            if (_bAryResult != null)
            {
                // When the flag count differs from the cell count, nothing is shown and the
                // rollers stay visible.
                if (m_aryIconFX.Length == _bAryResult.Length)
                {
                    for (int i = 0; i < _bAryResult.Length; i++)
                    {
                        if (_bAryResult[i])
                        {
                            //顯示Icon動畫
                            m_aryIconFX[i].setIcon(m_sprAryIcon[_iAryResult[i]]);
                            m_aryIconFX[i].showIconFX();
                        }
                        else
                        {
                            // 顯示替身
                            m_aryFakeIcon[i].sprite = m_sprAryIcon[_iAryResult[i]];
                            m_aryFakeIcon[i].enabled = true;
                        }
                    }
                    hideRoller(true);
                }
            }
        }

        public void CloseFlashFrame()
        {
            hideRoller(false);
            for (int i = 0; i < m_aryIconFX.Length; i++)
            {
                m_aryFakeIcon[i].enabled = false;
                m_aryIconFX[i].closeIconFX();
            }
        }
        #endregion

        /// <summary>
        /// 隱藏SlotRoller(讓Icon消失)
        /// </summary>
        /// <param name="_bHide"></param>
        private void hideRoller(bool _bHide)
        {
            for (int i = 0; i < m_AryRoller.Length; i++)
            {
                m_AryRoller[i].gameObject.SetActive(!_bHide);
            }
        }
    }
}
