/*
 * Drives a ring of MapBlock surfaces that each show one slice (a UV data entry) of a big map
 * texture, and loads missing textures from asset bundles on demand. Awake registers the static
 * instance, builds the material manager from the CMapData materials, derives the angle and radius,
 * then asks SectorMapCreator to build the scene. ShowCurrentMap and SetBlockUV look up each
 * block's texture index through MapMassDataMgr and its material through MapMaterailMgr. When a
 * material is missing outside editor mode, they store the target in the CB_ fields, set
 * m_bMapTextureLoading and queue a bundle load. The completion callback reads those fields,
 * applies the texture, rebuilds the decoration group and clears the flag. The CB_ fields hold a
 * single pending target, so a callback applies whichever values were stored last.
 */
using UnityEngine;                          //unity引擎
using System.Collections;                   //列表
using System;                               //系統工具
using Public.RecordStatus;

namespace LobbyMap
{
    public class SectorMap : MonoBehaviour
    {        
        #region 屬性
        /// <summary>
        /// Set in Awake and cleared by doDestroy; the getter below only searches the scene when
        /// this is null.
        /// </summary>
        private static SectorMap m_Instance = null;
        public static SectorMap _Instance
        {
            get
            {
                // The fallback lookup by hierarchy path returns null if that object or its
                // SectorMap component is absent.
                if (m_Instance == null)
                {
                    GameObject goSectorMap = GameObject.Find("LobbyMap/Canvas/ScrolledMap");
                    if (goSectorMap != null)
                        m_Instance = goSectorMap.GetComponent<SectorMap>();
                }

                return m_Instance;
            }
        }

        private MapMassDataMgr m_MapMassDataMgr;
        public MapMassDataMgr _MapMassDataMgr
        {
            get
            {
                // Built once from whatever m_arrMapData holds at first access; assigning a new
                // array to m_arrMapData afterwards does not rebuild the cached manager.
                if (m_MapMassDataMgr == null)
                    m_MapMassDataMgr = new MapMassDataMgr(m_arrMapData);

                return m_MapMassDataMgr;
            }
        }

        /// <summary>
        /// The CB_ fields describe the pending texture load: they are written just before a load
        /// starts and read by the completion callbacks to know which block, UV entry and texture
        /// slot to fill.
        /// </summary>
        private int CB_blockIndex = -1;                 // 要更換地圖的目標Block 在m_aBlock[] 的 index
        private int CB_tIndex = -1;                     // 要操作的 材質 index
        private int CB_UVDataIndex = -1;                // 產生出的 UV data
        private int CB_neighborIndex = -1;              // 相對於 blockIndex 的相鄰 Block IndexPos1
        private int CB_dir = -1;                        // 目前這個 blockIndex 的 方向
        public int _blockIndex
        {
            // Only the pending-load block index changes; no other block state is touched.
            set
            {
                CB_blockIndex = value;
            }
        }

        /// <summary>
        /// Slot in the CMapData material array returned by _matLockedMap, so that array needs more
        /// than this many entries.
        /// </summary>
        private int m_LockedMaterialIndex = 3;
        /// <summary>
        /// Texture indices below this value load from bundles named "preMapTexture", all others
        /// from "MapTexture".
        /// </summary>
        private int m_iNumOfPreLoadTextures = 2;

        public GameObject _gameObject { get; set; }
        public bool _MapLoading { get { return m_bMapTextureLoading; } }
        public bool _bEditorMode { get { return m_bEditorMode; } set { m_bEditorMode = value; } }

        public MapMaterailMgr _MapMaterailMgr
        {
            get
            {
                // A lazy first access runs InitMaterial, which also resets CB_tIndex to 0.
                if (m_MapMaterailMgr == null)
                    InitMaterial();

                return m_MapMaterailMgr;
            }
        }

        /// <summary>
        /// Reads the m_MapData field directly, so it is null until _MapData has been accessed once
        /// (Awake does this through InitMaterial).
        /// </summary>
        public Material[] _Material { get { return m_MapData.matMaterial; } }

        private GM m_GM = null;
        public GM _GM
        {
            get
            {
                if (m_GM == null)
                    m_GM = GM._Instance;

                return m_GM;
            }
        }

        //=============================組件=============================
        //在編輯面版中指定：(或使用脚本动态链接)
        public MapBlock[] Blocks { get { return m_aBlocks; } set { m_aBlocks = value; } }                   //各個連結在Sphere上的Surface

        private CMapData m_MapData;
        public CMapData _MapData
        {
            get
            {
                // Falls back to the CMapData component on the same GameObject.
                if (m_MapData == null)                  //如果面板參數中没有指定連結到資料
                {
                    m_MapData = base.gameObject.GetComponent<CMapData>();
                }
                return m_MapData;
            }
        }
        //=============================變量=============================
        private float m_fRealRadius;                    //平面半徑
        /// <summary>
        /// Set by InitData to the configured radius minus half the height.
        /// </summary>
        public float _fRealRadius { get { return m_fRealRadius; } set { m_fRealRadius = value; } }

        /// <summary>
        /// Angular step between neighbouring blocks; ReArrangeMap places block i at -m_fAngle * i.
        /// </summary>
        private float m_fAngle;                         //角度為弧度制
        public float _fAngle { get { return m_fAngle; } set { m_fAngle = value; } }


        //=========================地圖材質變量=========================
        [SerializeField]
        private MapBlock[] m_aBlocks;               //連結場景物件():使用各自的Prefab中的子項
        [SerializeField]
        private Transform[] m_DecorationTransforms;
        [SerializeField]
        public MapMassData[] m_arrMapData;          //Block on Sphere
        [SerializeField]
        public MapMassData[] m_aMaskUVData;         //Block on Sphere

        [SerializeField]
        private int m_iMaxNumBlockPerRow;           // 每一列的 blockIndex 的數目
        [SerializeField]
        private int m_iNumAllBlockData;             // 會大於 Block 等於 => 基本 = Block数*3(每一圈數目)
        private MapMaterailMgr m_MapMaterailMgr;    // 要多個 map 的材質
        public int _iMaxNumBlockPerRow { get { return m_iMaxNumBlockPerRow; } set { m_iMaxNumBlockPerRow = value; } }
        public int _iNumAllBlockData { get { return m_iNumAllBlockData; } set { m_iNumAllBlockData = value; } }
        public Transform[] _DecorationTransforms { get { return m_DecorationTransforms; } set { m_DecorationTransforms = value; } }
        private bool m_bEditorMode;
        /// <summary>
        /// Material that every SetUVByIndex call in this class receives as its locked-map material.
        /// </summary>
        public Material _matLockedMap { get { return _Material[m_LockedMaterialIndex]; } }

        public bool bHasMaterail = false;

        //======================等待地圖材質載入相關參數======================
        private bool m_bMapTextureLoading = false;

        //========================Property Function========================
        public Transform GetMapBlockTransformByIndex(int blockIndex)
        {
            // No range check: an index outside m_aBlocks throws.
            return m_aBlocks[blockIndex].transform;
        }

        public Transform GetUpperBlockTransformByIndex(int blockIndex)
        {
            return m_aBlocks[blockIndex].m_UpperContent;
        }

        public MapBlock GetMapBlockByIndex(int blockIndex)
        {
            return m_aBlocks[blockIndex];
        }

        public Transform GetLogoTransformByIndex(int index)
        {
            return m_DecorationTransforms[index];
        }

        public static void doDestroy()
        {
            // The next _Instance access then searches the scene again.
            m_Instance = null;
        }

        #endregion
        #region 函數
        //===============================函數===============================
        public void InitData()
        {
            // Example: fEularAngle 45 gives about 0.785 rad; fRadius 10 and fHeight 2 give a real
            // radius of 9.
            m_fAngle = _MapData.fEularAngle * Mathf.Deg2Rad;               //由角度轉换为弧度
            m_fRealRadius = _MapData.fRadius - _MapData.fHeight / 2;       //實際的半徑
        }

        //初始化
        void Awake()
        {
            // The instance is assigned first so any _Instance access during the calls below
            // returns this object without a scene search.
            m_Instance = this;
            InitMaterial();
            InitData();
            // Runs after materials and angle/radius are ready, so the creator sees initialised
            // data.
            SectorMapCreator._Instance.Create(gameObject);
        }
        public void InitMaterial()
        {
            // Each call creates a new manager, dropping any textures the previous one had loaded.
            m_MapMaterailMgr = ScriptableObject.CreateInstance<MapMaterailMgr>();

            if (_MapData != null)
            {
                if (_MapData.matMaterial != null)
                {
                    // Copies the first three configured materials into manager slots 0 to 2, so
                    // matMaterial needs at least three entries.
                    m_MapMaterailMgr.SetMaterail(0, _MapData.matMaterial[0]);
                    m_MapMaterailMgr.SetMaterail(1, _MapData.matMaterial[1]);
                    m_MapMaterailMgr.SetMaterail(2, _MapData.matMaterial[2]);

                    CB_tIndex = 0;
                    // Only editor mode assigns texture 0 directly from arrayTexture; at runtime
                    // textures arrive through bundle loads.
                    if (_bEditorMode)
                        m_MapMaterailMgr.SetTexture(0, _MapData.arrayTexture[0]);
                }
            }
        }

        /// <summary>
        /// 將某個big map的texture顯示到 LobbMap 上
        /// </summary>
        /// <param name="iMapIndex"> 實際的big map index </param>
        /// <param name="iRightSideIndex"></param>
        /// <returns></returns>
        public Coroutine ShowCurrentMap(int iMapIndex, int iRightSideIndex)
        {
            // Returns the Coroutine so a caller can yield on it and wait until every missing
            // texture has been loaded.
            return StartCoroutine(SetCurrentMapTexture(iMapIndex, iRightSideIndex));
        }

        IEnumerator SetCurrentMapTexture(int iMapIndex, int iRightSideIndex)
        {
            if (m_aBlocks == null)
                yield break;

            // iTempBlockIndex is the first UV data entry of the requested map; for example map 2
            // with 6 blocks per map starts at entry 12.
            int iBlocksNum = _MapData.iNumAllBlocks;
            int iTempBlockIndex = iMapIndex * _MapData.iNumBlocksPerMap;
            int i = 0;
            // Blocks are visited starting just after the right-side block and wrap to 0; with 8
            // blocks and iRightSideIndex 7, i starts at 8, wraps to 0 and visits 0 through 7.
            i = iRightSideIndex + 1;

            Material matTemp = null;
            int iTempTextureIndex;
            for (int j = 0; j < iBlocksNum; ++j)
            {
                if (i >= iBlocksNum)
                    i = 0;

                // Missing or null blocks are skipped without advancing iTempBlockIndex, so the
                // next existing block receives that UV entry.
                if (i < m_aBlocks.Length && m_aBlocks[i] != null)
                {
                    matTemp = null;
                    iTempTextureIndex = _MapMassDataMgr.GetTextureIndex(iTempBlockIndex);
                    matTemp = _MapMaterailMgr.GetMaterail(iTempTextureIndex);
                    _MapMaterailMgr.SetMaterialGrayDegreeByMapIndex(iTempTextureIndex);
                    if (matTemp == null)
                    {
                        if (!_bEditorMode)
                        {
                            // The screen stays locked until RefreshMap unlocks it from the
                            // completion callback.
                            DialogMgr.ScreenLock();

                            SectorController._Instance.RecordStatus();      // 鎖定拉霸期間按返回銷毀
                            
                            m_bMapTextureLoading = true;

                            CB_tIndex = iTempTextureIndex;
                            // The pending UV entry takes the current value and the post-increment
                            // moves the next block on to the following entry.
                            CB_UVDataIndex = iTempBlockIndex++;
                            CB_neighborIndex = iRightSideIndex;
                            CB_dir = 0;
                            CB_blockIndex = i;

                            // Waits for the load to finish; later blocks that share this texture
                            // then find the material already set.
                            yield return LoadMapTextureFromAssetBundle(iTempTextureIndex);
                        }
                        else
                        {
                            // Editor mode loads the texture synchronously from arrayTexture
                            // instead of an asset bundle.
                            matTemp = _MapMaterailMgr.SetTexture(iTempTextureIndex, _MapData.arrayTexture[iTempTextureIndex]);
                            m_aBlocks[i].SetUVByIndex(iTempBlockIndex++, matTemp, _matLockedMap);
                        }
                    }
                    else
                        m_aBlocks[i].SetUVByIndex(iTempBlockIndex++, matTemp, _matLockedMap);
                }

                // Advances for every iteration, including skipped blocks, so exactly iBlocksNum
                // positions are visited.
                i++;
            }

            yield return null;
        }

        IEnumerator LoadMapTextureFromAssetBundle(int iTextureIndex)
        {
            // 呼叫 AssetBundle 讀取 Big Map LobbyMap 的函式，只讀 Big Map 的貼圖

            string strBundleName = string.Empty;

            // 先下載兩個比較小的貼圖，再下載完整的
            if (iTextureIndex < m_iNumOfPreLoadTextures)
                strBundleName = "preMapTexture";
            else
                strBundleName = "MapTexture";

            // Two-digit, one-based suffix: texture index 0 becomes "preMapTexture01" and index 4
            // becomes "MapTexture05".
            strBundleName += (iTextureIndex + 1).ToString("00");

            UILoading.ELoadType ltData = UILoading.ELoadType.Transparent;

            // A circular loading indicator is shown only when the bundle has not yet been
            // downloaded; otherwise the transparent variant is used.
            if (!Utility.CDownloadFileManager.getInstance().checkFileDoenload(strBundleName, "Android"))
                ltData = UILoading.ELoadType.Circle;
            else
                ltData = UILoading.ELoadType.Transparent;

            Utility.Data.CDataProcessingChain dpcChain = new Utility.Data.CDataProcessingChain(ltData);

            // 呼叫 AssetBundle 讀取地圖材質的函式
            dpcChain.addData(new Utility.Data.CAssetBundleData(strBundleName,
                CAssetBundleEnum.EDownloadCompleteType.PREFAB,
                onFinishBigMapTextureLoading, false, true));

            Utility.Data.CExcutionStatusManager._Instance.addData(dpcChain);

            // Polls every frame until the completion callback clears the flag.
            while (m_bMapTextureLoading)
            {
                yield return null;
            }

            yield return null;
        }

        /// <summary>
        /// 重新排列 BigMap Block 上的 Texture
        /// </summary>
        /// <param name="iMapIndex"></param>
        /// <param name="blockIndex"></param>
        public void ReArrangeMap(int iMapIndex, int blockIndex = -1)
        {
            int iBlocksNum = _MapData.iNumAllBlocks;
            int iTempBlockIndex = iMapIndex * _MapData.iNumBlocksPerMap;

            Material matTemp = null;
            // Unlike SetCurrentMapTexture, blocks are filled in order from 0 without wrapping, and
            // no load is started for textures that are not yet loaded.
            for (int i = 0; i < iBlocksNum; ++i)
            {
                if (i < m_aBlocks.Length)
                {
                    if (m_aBlocks[i] != null)
                    {
                        matTemp = null;
                        int iIndexTemp = _MapMassDataMgr.GetTextureIndex(iTempBlockIndex);

                        matTemp = _MapMaterailMgr.GetMaterail(iIndexTemp);
                        _MapMaterailMgr.SetMaterialGrayDegreeByMapIndex(iIndexTemp);
                        m_aBlocks[i].SetUVByIndex(iTempBlockIndex++, matTemp, _matLockedMap);
                        // Positions each block at a multiple of the step angle; with m_fAngle 0.5,
                        // block 2 is set to -1.0.
                        m_aBlocks[i].SetPos(-_fAngle * i);
                    }
                }
            }

            // The default -1 keeps the current pending block index.
            if (blockIndex != -1)
            {
                CB_blockIndex = blockIndex;
            }
        }

        /// <summary>
        /// 將 Asset Bundle 內容物的 big map 貼圖，設置進 Lobby Map 中的 big map 的 block
        /// </summary>
        /// <param name="assetbundleData">真正讀進來的 Asset Bundle 內容物的貼圖</param>
        public void onFinishBigMapTextureLoading( Utility.Data.ADataConverterPackage<GameObject, GameObject>.Data assetbundleData)
        {
            MapTexture mapTexture = null;

            // The target texture slot is read before any work so the decoration group and texture
            // go to the same slot.
            int iMapGroupIndex = CB_tIndex;

            // On null data nothing is applied and m_bMapTextureLoading is not cleared here.
            if (assetbundleData == null)
                return;
                
            // get 到讀進來的貼圖
            mapTexture = assetbundleData.m_result.GetComponent<MapTexture>();

            // 設置 該 big map 四周的物件
            GameObject SmallMapGroup = GameObject.Instantiate(mapTexture.m_prefabMapDecoration);
            // InitSmallMapGroup first places the new decoration group in its buffer slot; the next
            // call then copies its per-map objects into the controller.
            InitSmallMapGroup(iMapGroupIndex, SmallMapGroup);
            SetupSmallMapGroupIntoLobbyMap(iMapGroupIndex, SmallMapGroup);

            SetupCurrentBlockNewTexture(iMapGroupIndex, mapTexture,
                                        CB_blockIndex, CB_UVDataIndex);

            // The loaded prefab instance is destroyed once its texture has been handed to the
            // material manager.
            GameObject.Destroy(assetbundleData.m_result);

            // The loading UI is only cancelled when no scene change is in progress.
            if (false == DialogMgr._bChangingScene)
            {
                UILoading.Cancel();
            }

            RefreshMap();
            // Cleared last so the waiting coroutine resumes only after texture, decorations and
            // controller refresh are all done.
            m_bMapTextureLoading = false;
        }

        // 將 眼前的 LobbyMap 的貼圖設置成 Asset Bundle 讀進來的 big map texture
        private void SetupCurrentBlockNewTexture(int iMapGroupIndex,
                                                 MapTexture mapTexture,
                                                 int iCurrentBlockIndex, int iUVDataIndex)
        {
            Texture2D texture = null;
            Material textureMatrial = null;

            texture = mapTexture.m_Texture;

            // SetTexture returns the material for that slot, which is then applied to the pending
            // block.
            textureMatrial = _MapMaterailMgr.SetTexture(iMapGroupIndex, texture);

            m_aBlocks[iCurrentBlockIndex].SetUVByIndex(iUVDataIndex, textureMatrial, _matLockedMap);
        }


        private void RefreshMap()
        {
            // Pairs with the ScreenLock call made before a load in SetCurrentMapTexture.
            DialogMgr.ScreenUnLock();
            SectorController._Instance.RefreshMap();
            SectorController._Instance.GetFrontStarsFromServer();
        }
        // 把讀進來的 SmallMapGroup 初始化
        private void InitSmallMapGroup(int iMapGroupIndex, GameObject goSmallMapGroup)
        {
            MountObjectMgr mountObjectMgr = SectorController._Instance._MountObjectMgr;
            int iMaxBufferNum = SectorController._Instance._MapData.m_iMapBufferSzie;

            string gameObjectName = goSmallMapGroup.name;
            int index = gameObjectName.LastIndexOf('(');

            // Strips a trailing parenthesised suffix such as "(Clone)", so "Decor(Clone)" becomes
            // "Decor"; a name that begins with '(' is left unchanged.
            if (0 < index)
                gameObjectName = gameObjectName.Substring(0, index);

            goSmallMapGroup.name = gameObjectName;

            // Groups share a ring buffer: slot is the group index modulo the buffer size, so with
            // size 3, group 5 uses slot 2 and the previous occupant is destroyed immediately.
            Transform mountObject = mountObjectMgr._SmallMapGroups[iMapGroupIndex % iMaxBufferNum];
            if (mountObject != null)
            {
                DestroyImmediate(mountObject.gameObject);
            }

            goSmallMapGroup.transform.SetParent(SectorController._Instance._SceneObjects);
            goSmallMapGroup.transform.localPosition = new Vector3(0, 0, 0);
            goSmallMapGroup.transform.localScale = new Vector3(1, 1, 1);

            // A size mismatch replaces the array, dropping every reference it held before the new
            // group is stored.
            if (mountObjectMgr._SmallMapGroups.Length != iMaxBufferNum)
                mountObjectMgr._SmallMapGroups = new Transform[iMaxBufferNum];

            mountObjectMgr._SmallMapGroups[iMapGroupIndex % iMaxBufferNum] = goSmallMapGroup.transform;
        }
        /// <summary>
        /// 設置這個 SmallMapGroup 裡面的 物件(SmallMaps) 到 Lobby map 的 _ObjectGroups 內以及 _listObjects
        /// </summary>
        /// <param name="iMapGroupIndex"></param>
        /// <param name="goSmallMapGroup"></param>
        private void SetupSmallMapGroupIntoLobbyMap(int iMapGroupIndex, GameObject goSmallMapGroup)
        {
            int iNumAllMaps = CMapData._Instance.iNumAllMapsPerTexture;
            int iMaxBufferNum = SectorController._Instance._MapData.m_iMapBufferSzie;
            int iTargetMapGroup = 0;
            BigMap bigMap = null;

            MountObjectMgr mountObjectMgr = SectorController._Instance._MountObjectMgr;
            SceneObjects[] levelObjects = SectorController._Instance._arrLevelObjects;

            // The controller's level-object array is rebuilt with fresh entries whenever its
            // length differs from the buffer size.
            if (levelObjects.Length != iMaxBufferNum)
            {
                levelObjects = new SceneObjects[iMaxBufferNum];
                for(int i = 0; i < iMaxBufferNum; ++i)
                {
                    levelObjects[i] = new SceneObjects();
                }
                SectorController._Instance._arrLevelObjects = levelObjects;
            }

            iTargetMapGroup = iMapGroupIndex % iMaxBufferNum;

            if (goSmallMapGroup != null)
            {
                bigMap = goSmallMapGroup.GetComponent<BigMap>();

                for (int i = 0; i < iNumAllMaps; ++i)
                {
                    // Map i of the group goes to slot iTargetMapGroup + i in both the object
                    // groups and the level-object array.
                    int iTarget = iTargetMapGroup + i;
                    mountObjectMgr._ObjectGroups[iTarget] = bigMap.EachMapData[i].sceneObjectsTransform;
                    levelObjects[iTarget].m_listObjects = bigMap.EachMapData[i].EachSmallMap.m_listObjects;
                }
            }
        }

        /// <summary>
        /// Registered as the status-update delegate in SetBlockUV; the body does nothing.
        /// </summary>
        public void MapGoOn(object obj)
        {
        }


        /// <summary>
        /// Uses only an already loaded material: an out-of-range UV entry returns at once, and a
        /// missing material leaves the block untouched.
        /// </summary>
        public void SetupBlockUVByExistedMaterial(int blockIndex, int neighborIndex, int UVDataIndex, int dir)
        {
            Material matTemp = null;

            if (UVDataIndex < 0 || UVDataIndex >= _MapMassDataMgr.GetTotalNumOfBlocks())
                return;

            int iMaterialIndex = _MapMassDataMgr.GetTextureIndex(UVDataIndex);
            matTemp = _MapMaterailMgr.GetMaterail(iMaterialIndex);
            _MapMaterailMgr.SetMaterialGrayDegreeByMapIndex(iMaterialIndex);

            if (matTemp != null)
            {
                m_aBlocks[blockIndex].SetUVByIndex(UVDataIndex, matTemp, _matLockedMap);
                m_aBlocks[blockIndex].SetNextPos(m_aBlocks[neighborIndex].GetAngle(), dir);
            }
        }
        // 設置 Block 的貼圖圖塊，只會根本 iUVDataIndex 來設，不會設定位置
        public void SetBlockUV(int blockIndex, int neighborIndex, int UVDataIndex, int dir)
        {
            Material matTemp = null;
            if (UVDataIndex < 0 || UVDataIndex >= _MapMassDataMgr.GetTotalNumOfBlocks())
                return;

            int iMaterialIndex = _MapMassDataMgr.GetTextureIndex(UVDataIndex);
            matTemp = _MapMaterailMgr.GetMaterail(iMaterialIndex);
            _MapMaterailMgr.SetMaterialGrayDegreeByMapIndex(iMaterialIndex);

            if (matTemp == null)
            {
                if (!_bEditorMode)
                {
                    // The block is moved next to its neighbour before the load starts, so it is in
                    // place while its texture is still loading.
                    m_aBlocks[blockIndex].SetNextPos(m_aBlocks[neighborIndex].GetAngle(), dir);

                    Public.RecordStatus.CBlackBoardMode.Register(this, this,
                    new Public.RecordStatus.CBlackBoardMode.DelegateStatusUpdate(MapGoOn));

                    SectorController._Instance.RecordStatus();      // 鎖定拉霸期間按返回銷毀

                    m_bMapTextureLoading = true;

                    // CB_dir is not assigned in this path, so it keeps its previous value.
                    StartCoroutine(LoadMapTextureFromAssetBundle(iMaterialIndex));  //開始讀取

                    CB_blockIndex = blockIndex;
                    CB_tIndex = iMaterialIndex;
                    CB_UVDataIndex = UVDataIndex;
                    CB_neighborIndex = neighborIndex;
                }
                else
                {
                    matTemp = _MapMaterailMgr.SetTexture(iMaterialIndex, _MapData.arrayTexture[iMaterialIndex]);
                    m_aBlocks[blockIndex].SetUVByIndex(UVDataIndex, matTemp, _matLockedMap);
                    m_aBlocks[blockIndex].SetNextPos(m_aBlocks[neighborIndex].GetAngle(), dir);
                }
            }
            else
            {
                m_aBlocks[blockIndex].SetUVByIndex(UVDataIndex, matTemp, _matLockedMap);
                m_aBlocks[blockIndex].SetNextPos(m_aBlocks[neighborIndex].GetAngle(), dir);
            }
        }
        //========================材質動態加載完畢======================
        public void onEndBundleLoad(GameObject obj)
        {
            Material matTemp = null;

            // 這段會讀到貼圖的資料
            Texture2D texture = obj.GetComponent<MapTexture>().m_Texture;
            // Writes the texture into the pending slot and applies it to the pending block with
            // the stored UV entry, neighbour and direction.
            matTemp = _MapMaterailMgr.SetTexture(CB_tIndex, texture);

            m_aBlocks[CB_blockIndex].SetUVByIndex(CB_UVDataIndex, matTemp, _matLockedMap);
            m_aBlocks[CB_blockIndex].SetNextPos(m_aBlocks[CB_neighborIndex].GetAngle(), CB_dir);

            // 把 instantiate 出來的 MapTexture 毀滅
            DestroyImmediate(obj);
            UILoading.DelayCancel(0.5f);

            m_bMapTextureLoading = false;
        }

        public int GetMapBlockTextureIndex(int blockIndex)
        {
            return m_aBlocks[blockIndex].GetTextureIndex();
        }

        public float GetCurrentLeftSideAnagle(int iRightIndex)
        {
            // The left-side block is the one after the right-side index, wrapping at 8: index 3
            // gives 4 and index 7 gives 0.
            int iLeftIndex = iRightIndex + 1;
            if (iLeftIndex >= 8)
                iLeftIndex = 0;

            float fAngle = m_aBlocks[iLeftIndex].GetEularAnagle();
            return fAngle;
        }

        public void Rotate(float delta)
        {
            // A zero delta returns early; otherwise every block is rotated by the same amount.
            if (delta == 0f)
            {
                return;
            }
            for (int i = 0; i < m_aBlocks.Length; ++i)
            {
                m_aBlocks[i].Rotate(delta);
            }
        }
        public bool IsSuitableEularAngle()
        {
            bool bInRightSide = false;

            float deltaAngle = m_aBlocks[0].GetEularAnagle();

            // True only while block 0's Euler angle lies strictly between 16.65 and 16.95; 16.8
            // passes, 16.95 does not.
            if (deltaAngle > 16.65f && deltaAngle < 16.95f)
                bInRightSide = true;

            return bInRightSide;
        }

        public int GetTotalNumOfBlocks()
        {
            return _MapMassDataMgr.GetTotalNumOfBlocks();
        }

        public void SetMapPageEnable(int iPage, bool bOpen = false)
        {
            // Each page covers six consecutive map entries starting at 1 + 6 × page: page 0 is 1
            // to 6 and page 2 is 13 to 18; the default bOpen closes them.
            int iStart = 1 + iPage * 6;
            int iTemp = 0;

            for (int i = 0; i < 6; ++i)
            {
                iTemp = iStart + i;
                _MapMassDataMgr.SetMapOpenStatus(iTemp, bOpen);
            }
        }

        public bool IsMapBlockOpen(int iBlockIndex)
        {
            return _MapMassDataMgr.IsMapBlockOpen(iBlockIndex);
        }

        public int GetBlockMapIndex(int iIndex)
        {
            return _MapMassDataMgr.GetMapIndex(iIndex);
        }

        public MapMassData GetMapDataByIndex(int index)
        {
            return _MapMassDataMgr.GetMapDataByIndex(index);
        }

    }

}
#endregion
