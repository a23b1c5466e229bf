/*
 * Attaches as a Unity component whose Awake hook currently runs no code.
 */
using UnityEngine;
using DG.Tweening;

namespace GameService018
{
    public class BgEffect : MonoBehaviour
    {
        void Awake()
        {

        }
    }
}
