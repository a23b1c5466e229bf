/*
 * Holds one wood transform reference set in the Inspector and defines no behaviour of its own.
 */
using UnityEngine;
using DG.Tweening;

namespace GameService007
{ 
    public class BgEffect : MonoBehaviour 
    {
        public Transform m_TransWood;

    }

}
