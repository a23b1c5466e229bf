/*
 * Unity component that builds two effect sets from prefabs as its children and forwards
 * index-based play and stop requests to them. init must run before any open or close call, because
 * the two IFXAnis fields are only assigned there. The static Instance points at the first
 * component to run init and is cleared when that component is destroyed.
 */
using UnityEngine;

namespace GameService003
{
    public class DisplayObj : MonoBehaviour
    {
        public static DisplayObj Instance;

        [SerializeField]
        private GameObject m_prefabSlotUnitFXs;

        [SerializeField]
        private GameObject m_prefabWildFXs;

        private IFXAnis m_SlotUnitFXs;
        private IFXAnis m_WildFXs;

        private void OnDestroy()
        {
            if (Instance == this)
                Instance = null;
        }

        public void init()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                Destroy(this);
            }

            // Passing false parents the copy without keeping its world position, so the prefab's
            // local transform is applied under this object.
            GameObject aa = Instantiate(m_prefabSlotUnitFXs, this.transform, false);
            // The prefab root must carry a component implementing IFXAnis; otherwise the cast
            // yields null and the initFX call below throws.
            m_SlotUnitFXs = aa.GetComponent(typeof(IFXAnis)) as IFXAnis;
            m_SlotUnitFXs.initFX();

            aa = Instantiate(m_prefabWildFXs, this.transform, false);
            m_WildFXs = aa.GetComponent(typeof(IFXAnis)) as IFXAnis;
            m_WildFXs.initFX();
        }

        public void openLine(int index)
        {
            m_SlotUnitFXs.playFX(index);
        }

        public void closeLine(int index)
        {
            m_SlotUnitFXs.stopFX(index);
        }

        public void openWild(int index)
        {
            m_WildFXs.playFX(index);
        }

        public void closeWild(int index)
        {
            m_WildFXs.stopFX(index);
        }
    }
}
