/*
 * MonoBehaviour holding an object list, registering itself with ResourcesRegister on Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class AssetsPool : MonoBehaviour
{
    public List<Object> ObjectPool = new List<Object>();

    private void Awake()
    {
        //将当前对象添加到缓存列表
        ResourcesRegister.Register(this);
    }
}
