/*
 * Holds an AnimationEndCallBack reference that other components can set or read.
 */
using UnityEngine;

public class AnimationSetup : MonoBehaviour
{
    public AnimationEndCallBack m_AnimationEndCallBack;
}
