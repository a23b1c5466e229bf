using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class LS_Loader : MonoBehaviour
{
    //资源相关的变量
    [SerializeField]
    public MappingDB m_MappingDB;
    public string ResourceName;

    [SerializeField]
    private List<Object> m_MappingComponents;
    public List<Object> _MappingComponents
    {
        get
        {
            if (m_MappingComponents == null)
            {
                m_MappingComponents = new List<Object>();
            }
            return m_MappingComponents;
        }
        set
        {
            m_MappingComponents = value;
        }
    }
    //资源
    private AssetsPool m_AssetsPool;
    //场景1中保存的对象信息
    private ComponentsDictionary m_ComponentsDictionary;
    //场景2中所保存的对象信息
    private Dictionary<string, Object> m_dictionaryResources;
    private Dictionary<string, List<Object>> m_instanceMap;

    private Dictionary<string, Object> _dictionaryResources
    {
        get
        {
            if (m_dictionaryResources == null)
            {
                m_dictionaryResources = new Dictionary<string, Object>();
            }

            return m_dictionaryResources;
        }
    }

    ///资源池
    private AssetsPool _AssetsPool
    {
        get
        {
            if (m_AssetsPool == null)
            {

                GameObject go = GameObject.Find(ResourceName);
                if (go != null)
                {
                    m_AssetsPool = go.GetComponent<AssetsPool>();
                }
                else
                {
                    m_AssetsPool = ResourcesRegister.GetResources(ResourceName);
                }
            }
            return m_AssetsPool;
        }
    }

    /// <summary>
    /// 在Awake函数中，根据当前挂载该脚本的GameObject得到对应的资源，并进行加载
    /// </summary>
    private void Awake()
    {
        string sTempName = gameObject.name;
        if (!sTempName.Contains("Loader"))
        {
            int iPos = sTempName.IndexOf('(');
            string strName = iPos >= 0 ? sTempName.Substring(0, iPos) : sTempName;
            ResourceName = strName + "resources." + Language.GetLanguageAbbreviation(Language.GameLanguage);
        }
        else
        {
            sTempName = "game" + LobbyMap.MapInfoMgr._iCurrentGameNo.ToString("000");
            ResourceName = sTempName + "resources." + Language.GetLanguageAbbreviation(Language.GameLanguage);
        }
        Load();
        ResourcesRegister.Remove(m_AssetsPool);
        if (m_AssetsPool != null)
        {
            DestroyImmediate(m_AssetsPool.gameObject);
        }
    }

    public void Load()
    {
        m_AssetsPool = null;
        if (_AssetsPool == null)
        {
			#if UNITY_EDITOR
            Debug.LogWarning("isnull");
			#endif
            return;
        }

        CreateObjectsDictionaryFromObjectPool(_AssetsPool.ObjectPool);

        ComponentAsset._dictionaryResources = _dictionaryResources;

        Loading();
    }
    /// <summary>
    /// 加载所有配置信息
    /// </summary>
    private void Loading()
    {
        AssetMappingData data;
        Handler h = new ImageHandler(new ButtonHandler(new MeshRendererHandler(new AudioSourceHandler(new SpriteRendererHandler(new ScriptHandler(null))))));
        Component comp = null;
        for (int i = 0; i < m_MappingDB.m_List.Count; i++)
        {
            data = m_MappingDB.m_List[i];

            comp = (Component)_MappingComponents[i];
            h.Load(comp, data);

        }
    }

    public void Load2()
    {        
        CheckAllGObjects.CheckAndShowHiddenGameObjects();

        m_AssetsPool = null;
        if (_AssetsPool == null)
        {
			#if UNITY_EDITOR
            Debug.LogWarning("isnull");
			#endif
            return;
        }

        CreateObjectsDictionaryFromObjectPool(_AssetsPool.ObjectPool);


        m_ComponentsDictionary = new ComponentsDictionary();
        m_ComponentsDictionary.Create(FindObjectsOfType(typeof(Component)) as Component[]);
        m_instanceMap = m_ComponentsDictionary.GetObjectsDictionary();

        if (m_instanceMap == null)
        {
            return;
        }

        Loading2();
        CheckAllGObjects.SetBackOriginalHiddenGameObjects();
    }

    private void Loading2()
    {
        AssetMappingData data;
        Handler h = new ImageHandler(new ButtonHandler(new MeshRendererHandler(new AudioSourceHandler(new SpriteRendererHandler(new ScriptHandler(null))))));
        ComponentAsset._dictionaryResources = _dictionaryResources;

        for (int i = 0; i < m_MappingDB.m_List.Count; i++)
        {
            Component comp = null;
            System.Type tType = null;
            System.Type tCheck = null;
            System.Type tConvert2 = null;
            data = m_MappingDB.m_List[i];

            if (!m_instanceMap.ContainsKey(data.sGameObjectPath))
            {
                continue;
            }

            List<Object> list = m_instanceMap[data.sGameObjectPath];

            //记录DataType
            tConvert2 = ComponentAsset.ConverseDataType(data.eType);

            for (int j = 0; j < list.Count; j++)
            {
                //记录组件数据类型
                tType = list[j].GetType();
                #region 在编辑器过滤
                //==============================对类进行判断
                if (tType != tConvert2)
                {
                    //继续进行判定
                    tCheck = tType.BaseType;
                    if (tCheck != tConvert2)
                    {
                        //有的游戏物体是直接继承自MonoBehaviour，需要比较MonoBehaviour中的组件是否匹配
                        //双重检查
                        if (tCheck.BaseType != tConvert2)
                        {
                            continue;
                        }
                    }
                }
                #endregion

                #region 对脚本进行判断
                //==============================对脚本进行判断
                if (data.eType == eMappingDataType.SCRIPT)
                {
                    //检查脚本类型
                    if (data.sTypeName == tType.ToString())
                    {
                        comp = (Component)list[j];
                        break;
                    }
                }
                //==============================================
                else
                {
                    comp = (Component)list[j];
                    break;
                }
                #endregion

            }

            #region 处理数据
            if (comp != null && data != null)
            {
                h.Load(comp, data);
            }
            #endregion
        }
    }

    private void CreateObjectsDictionaryFromObjectPool(List<Object> arraySprite)
    {
        _dictionaryResources.Clear();
        for (int i = 0; i < arraySprite.Count; i++)
        {
            if (arraySprite[i] != null)
            {
                _dictionaryResources[arraySprite[i].name] = arraySprite[i];
            }
        }
    }

    private void OnDestroy()
    {
        try
        {
            if (m_instanceMap != null)
            {
                m_instanceMap.Clear();
                m_instanceMap = null;
            }
            if (m_dictionaryResources != null)
            {
                m_dictionaryResources.Clear();
                m_dictionaryResources = null;
            }

            Destroy(m_AssetsPool.gameObject);
            Destroy(m_AssetsPool);
        }
        catch
        {
        }
    }
}
