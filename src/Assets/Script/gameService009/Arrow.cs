/*
 * Fills each arrow slot with a copy of the arrow prefab on wake, then hands the slot array to the
 * scene's CBarMachine.
 */
using UnityEngine;

namespace GameService009
{
    public class Arrow : MonoBehaviour
    {
        private CBarMachine m_BarMachine;
        [SerializeField]
        private GameObject m_pArrow;
        [SerializeField]
        private GameObject[] m_objArrow = new GameObject[19];

        private void Awake()
        {
            if (null != m_pArrow)
            {
                for (int i=0;i< m_objArrow.Length; i++)
                {
                    // Passing false keeps the prefab's local offsets, so each copy sits at its
                    // slot's position.
                    GameObject ADFS = Instantiate(m_pArrow,m_objArrow[i].transform,false);
                }
            }
            m_BarMachine = FindObjectOfType(typeof(CBarMachine)) as CBarMachine;
            m_BarMachine.m_objArrow = m_objArrow;
        }
    }
}
