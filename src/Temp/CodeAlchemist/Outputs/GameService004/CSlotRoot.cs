/*
 * Prefab-side holder for the board. It keeps inspector references to the reel columns and to the
 * parent of the bonus effects, and CSlotMachine reads both after init resets this object's local
 * position and scale.
 */
using UnityEngine;

namespace GameService004
{
    public class CSlotRoot : MonoBehaviour
    {
        [SerializeField] private CSlotColumn[]      m_arySlotColumn;
        [SerializeField] private Transform          m_tfBonusFx;

        [SerializeField] private Vector3            m_v3initPosition = new Vector3();

        public void init()
        {
            this.transform.localPosition = m_v3initPosition;
            this.transform.localScale = Vector3.one;
        }

        public CSlotColumn[] getSlotColumn()
        {
            return m_arySlotColumn;
        }

        public Transform getBonusFxTransform()
        {
            return m_tfBonusFx;
        }
    }
}
