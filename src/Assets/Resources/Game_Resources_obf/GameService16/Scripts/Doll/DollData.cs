/*
 * Holds a doll's color and stage as two integers on a component, exposed through properties.
 */
using UnityEngine;

namespace GameService016
{
    public class DollData : MonoBehaviour
    {
        private int m_nColor;

        private int m_nStage;

        public int nColor
        {
            get
            {
                return this.m_nColor;
            }
            set
            {
                this.m_nColor = value;
            }
        }

        public int nStage
        {
            get
            {
                return this.m_nStage;
            }
            set
            {
                this.m_nStage = value;
            }
        }

        /// <summary>
        /// The second argument is stored as the stage.
        /// </summary>
        public void initDollData(int color, int state)
        {
            this.nColor = color;
            this.nStage = state;
        }
    }
}
