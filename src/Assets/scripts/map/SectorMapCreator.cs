/*
 * Builds a curved, sector-shaped map out of MapBlock objects and keeps its layout data on the
 * SectorMap singleton. Create(GameObject) picks the container and makes one block and one info
 * transform per area. Init then builds the texture UV tables in GenerateMapData and places each
 * block as a trapezoid, rotated by a fixed step per index around a shared center. Most properties
 * read and write through to SectorMap._Instance, so the creator holds little state of its own.
 * MoveNext later pages texture content across the fixed blocks, and PrepareToPrefab and
 * RecoverFromPrefab are meant to be called as a pair.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LobbyMap
{
    public class SectorMapCreator : ScriptableObject
    {
        //標記地圖區塊的名稱
        private string m_sParentGameObjectName = string.Empty;
        //實際存放地圖的GameObject
        private GameObject m_oScrolledMap = null;
        private int m_MapStartIndex = 0;

        //地圖分區資料
        private List<MapLevelsData> mLevelData = null;

        private MapMassData[] m_aMaskUVData = null;
        private Vector2 BlockUVSize;
        private MapMassData[] m_arryMapData = null;
        private GameObject m_goMapSlider;

        private bool m_bType = true;

        private Transform[] m_tfArrSmallMap = null;
        private Transform m_tfTemp = null;
        private Transform m_tfParent = null;

        #region private Property
        /// <summary>
        /// Singleton instance, made on first access with ScriptableObject.CreateInstance.
        /// </summary>
        private static SectorMapCreator m_Instance = null;

        public static SectorMapCreator _Instance
        {
            get
            {
                if (m_Instance == null)
                    m_Instance = ScriptableObject.CreateInstance<SectorMapCreator>();

                return m_Instance;
            }
        }
        #endregion

        #region local varieable

        //儲存地圖
        private SectorMap m_SectorMap = null;
        private CMapData m_MapData = null;
        private MapMaterailMgr m_MapMaterailMgr = null;

        //暫時存放下來然後再加回去
        private Texture2D[] m_TempTexture = null;

        /// <summary>
        /// Resolved once from SectorMap._Instance and then kept, as _MapData below is, so both
        /// point at the singleton's state.
        /// </summary>
        private SectorMap _SectorMap
        {
            get
            {
                if (m_SectorMap == null)
                    m_SectorMap = SectorMap._Instance;

                return m_SectorMap;
            }
        }

        private CMapData _MapData
        {
            get
            {
                if (m_MapData == null)
                    m_MapData = _SectorMap._MapData;

                return m_MapData;
            }
        }

        //地圖方塊
        private MapBlock[] m_aBlocks = null;

        //裝飾物體
        private Transform[] m_DecorationTransforms = null;

        /// <summary>
        /// The getter refreshes the cached array whenever SectorMap holds a different one; the
        /// setter writes only to SectorMap, and the next get picks the new array up.
        /// </summary>
        private MapBlock[] _arryBlocks
        {
            get
            {
                if (m_aBlocks != _SectorMap.Blocks)
                    m_aBlocks = _SectorMap.Blocks;


                return m_aBlocks;
            }

            set
            {
                _SectorMap.Blocks = value;
            }
        } //地圖方塊

        //地圖UV與Rect
        private MapMassData[] _arryMapData
        {
            // Reads and writes pass through to SectorMap.m_arrMapData, so the local field stays in
            // step with it.
            get
            {
                if (m_arryMapData != _SectorMap.m_arrMapData)
                    m_arryMapData = _SectorMap.m_arrMapData;

                return m_arryMapData;
            }

            set
            {
                _SectorMap.m_arrMapData = value;
                m_arryMapData = value;
            }
        }

        //判斷是編輯還是製作模式
        public bool _bEditorMode
        {
            // Stored on SectorMap; MoveNext uses it to choose between a queued asset-bundle load
            // and textures taken straight from the map data.
            get
            {
                return _SectorMap._bEditorMode;
            }
            set
            {
                _SectorMap._bEditorMode = value;
            }
        }

        //貼圖材質資料庫
        private MapMaterailMgr _MapMaterailMgr
        {

            get
            {
                if (m_MapMaterailMgr != _SectorMap._MapMaterailMgr)
                    m_MapMaterailMgr = _SectorMap._MapMaterailMgr;

                return m_MapMaterailMgr;
            }
        }

        //地圖遮罩UV
        private MapMassData[] _arrayMaskUVData
        {
            get
            {
                if (m_aMaskUVData != _SectorMap.m_aMaskUVData)
                    m_aMaskUVData = _SectorMap.m_aMaskUVData;
                return m_aMaskUVData;
            }
            set
            {
                _SectorMap.m_aMaskUVData = value;
                m_aMaskUVData = value;
            }
        }

        private float _fRealRadius
        {
            get
            {
                return _SectorMap._fRealRadius;
            }
            set
            {
                _SectorMap._fRealRadius = value;
            }
        }

        private float _fAngle
        {
            get
            {
                return _SectorMap._fAngle;
            }
            set
            {
                _SectorMap._fAngle = value;
            }
        }

        private int _iMaxNumBlockPerRow
        {
            get
            {
                return _SectorMap._iMaxNumBlockPerRow;
            }
            set
            {
                _SectorMap._iMaxNumBlockPerRow = value;
            }
        }

        private int _iNumAllBlockData
        {
            get
            {
                return _SectorMap._iNumAllBlockData;
            }
            set
            {
                _SectorMap._iNumAllBlockData = value;
            }
        }

        private Material[] m_Material = null;
        /// <summary>
        /// The getter replaces the local array with SectorMap._Material whenever the two differ, so
        /// a value set here lasts only while SectorMap holds that same array.
        /// </summary>
        private Material[] _Material
        {
            get
            {
                if (m_Material != _SectorMap._Material)
                    m_Material = _SectorMap._Material;

                return m_Material;
            }

            set
            {
                m_Material = value;
            }
        }

        /// <summary>
        /// One info transform per block; Create fills the array and it is stored on SectorMap.
        /// </summary>
        public Transform[] _DecorationTransforms
        {
            get
            {
                if (m_DecorationTransforms != _SectorMap._DecorationTransforms)
                    m_DecorationTransforms = _SectorMap._DecorationTransforms;
                return m_DecorationTransforms;
            }

            set
            {
                _SectorMap._DecorationTransforms = value;
                m_DecorationTransforms = value;
            }
        }

        #endregion
        #region public interface
        /// <summary>
        /// Order matters: the target object must be on SectorMap before the private Create reads
        /// it, and InitMaterial must run first because each new block takes SectorMap._Material[0].
        /// </summary>
        public void Create(GameObject _gameObject)
        {
            _SectorMap._gameObject = _gameObject;
            mLevelData = _MapData.mLevel;
            m_bType = _MapData.bMode;
            _SectorMap.InitMaterial();

            Create();
        }

        /// <summary>
        /// Builds the scene objects for every area, then calls Init to lay them out; the block
        /// array filled here is what Init, MoveNext and SetSceneViewObjectBasedData index into.
        /// </summary>
        private void Create()
        {
            if (_SectorMap._gameObject != null)
                m_oScrolledMap = _SectorMap._gameObject;
            else
            { 
                // With no container supplied, an object named Canvas must exist, because
                // GameObject.Find returns null otherwise and its transform is read at once.
                GameObject l_oCanvas = GameObject.Find("Canvas");
                Transform l_oParent = l_oCanvas.transform;

                if (m_sParentGameObjectName == null)
                {       
                    m_oScrolledMap = GM.CreateEmptyObjectInCanvas("ScrolledMap", l_oParent, 1);
                }
                else
                { 
                    m_oScrolledMap = GM.CreateEmptyObjectInCanvas(m_sParentGameObjectName, l_oParent, 1);
                }
            }

            //共有幾個區域
            int iTotalNumBlocks = _MapData.iNumAllBlocks;
            // One MapBlock per area, named P1 to Pn, each placed at the container origin with unit
            // scale until Init moves it.
            _arryBlocks = new MapBlock[iTotalNumBlocks];
            GameObject go;
            RectTransform l_oRecttransform ;

            for (int i = 0; i < iTotalNumBlocks; i++)
            {
                go = new GameObject();
                go.name = "P" + (i + 1);
                go.transform.SetParent(m_oScrolledMap.transform);
                _arryBlocks[i] = go.AddComponent<MapBlock>();
                _arryBlocks[i]._Material = SectorMap._Instance._Material[0];
                _arryBlocks[i]._Type = m_bType;

                l_oRecttransform = go.AddComponent<RectTransform>();
                l_oRecttransform.anchoredPosition = new Vector2(0, 0);
                l_oRecttransform.localScale = new Vector3(1,1,1);
            }

            // A second set of objects, BtnInfo1 to BtnInfoN, pairs one to one with the blocks:
            // object i becomes block i's m_UpperContent and decoration transform i.
            _DecorationTransforms = new Transform[iTotalNumBlocks];

            for (int i = 0; i < iTotalNumBlocks; i++)
            {
                go = new GameObject();
                go.name = "BtnInfo" + (i + 1);
                go.transform.SetParent(m_oScrolledMap.transform);

                //Add object to map
                l_oRecttransform = go.AddComponent<RectTransform>();
                l_oRecttransform.anchoredPosition = new Vector2(0, 0);
                l_oRecttransform.localScale = new Vector3(1, 1, 1);

                _arryBlocks[i].m_UpperContent = l_oRecttransform;

                _DecorationTransforms[i] = go.transform;
            }

            Init();
        }

        /// <summary>
        /// Step 1 , 依遮罩情況產生texture的UV
        /// </summary>
        private void GenerateMapData()
        {
            //首先先計算出每一個貼圖分幾區
            int iNumBlockPerMap = _MapData.iNumBlocksPerMap;
            
            //總共分的區域
            int iTotalNumBlocks = _MapData.iNumAllBlocks;

            //總共需要幾張貼圖
            int iNumMapTextures = _MapData.iNumMapTextures;

            //每張貼圖分成幾份
            int iNumAllMapsPerTexture = _MapData.iNumAllMapsPerTexture * iNumBlockPerMap;
            // Each texture row holds NumBlockofTexture.x maps, each cut into iNumBlocksPerMap
            // blocks. With 2 maps across and 3 blocks per map, a row has 6 blocks, so
            // BlockUVSize.x is 1/6; with 2 rows, BlockUVSize.y is 1/2.
            _iMaxNumBlockPerRow = (int)_MapData.NumBlockofTexture.x * iNumBlockPerMap;
            BlockUVSize.x = 1.0f / _iMaxNumBlockPerRow;
            BlockUVSize.y = 1.0f / _MapData.NumBlockofTexture.y;

            //前面加兩格是因開頭要補充的,後面一個是底產生用的
            _iNumAllBlockData = (iNumMapTextures + 1) * iNumAllMapsPerTexture;
            // Entries cover iNumMapTextures + 1 textures, and two extra slots hold the blank entry
            // at index 0 and the trailing entry in the last slot. With 2 textures, 4 maps per
            // texture and 3 blocks per map, that gives 3 × 12 = 36 data entries in an array of 38.
            _arryMapData = new MapMassData[_iNumAllBlockData+2];
            _arrayMaskUVData = new MapMassData[iTotalNumBlocks] ;

            //最上層所在的UV
            int _nStartIndex = 0;
            int iBlockCounter = 0;

            Rect UVRect;
            UVRect = new Rect();
            UVRect.width = BlockUVSize.x;
            UVRect.height = BlockUVSize.y;

            //初始起始值
            UVRect.x = 0;
            UVRect.y = 0;

            Vector2 l_cUvPoint = Vector2.zero;

            iBlockCounter = 0;
            bool l_bOpen = true;

            //開頭先空著一格
            _arryMapData[0] = new MapMassData(0, 0, 0, 0,UVRect);

            // Filling starts at 1 so that, counting the blank entry at 0, each run of
            // iNumBlocksPerMap indices (0–2, 3–5 and so on for 3 blocks) shares one _nStartIndex
            // value.
            int index = 1;
            _nStartIndex = 0;

            //新增attach的uv,最上層
            for (int i = 0; i < iNumMapTextures + 1; i++)
            {
                // Every texture starts again at UV (0,0), so each texture reuses the same grid of
                // rects.
                UVRect.x = 0;
                UVRect.y = 0;

                for (int j = 0; j < iNumAllMapsPerTexture; j++)
                {
                    // The block's position inside its map is the index modulo iNumBlocksPerMap;
                    // with 3 blocks, indices 3, 4 and 5 give 0, 1 and 2.
                    iBlockCounter = (index) % iNumBlockPerMap;
                    _arryMapData[index] = new MapMassData(_nStartIndex, i, iBlockCounter, index, UVRect);

                    if (i < iNumMapTextures + 1)
                    {
                        // Every entry starts open here; SetMaskData switches groups on or off
                        // later.
                        _arryMapData[index].bOpen = true;

                        UVRect.x += BlockUVSize.x;
                        // Moves to the next UV row once x reaches the right edge. The 0.999
                        // threshold absorbs rounding, since six additions of 1/6 can land just
                        // under 1.
                        if (UVRect.x >= 0.999f)
                        {
                            UVRect.x = 0;
                            UVRect.y += BlockUVSize.y;
                        }

                        iBlockCounter++;
                        // After iNumBlocksPerMap steps the group counter advances, and mLevelData
                        // is read only when it has an entry for the new group.
                        if (iBlockCounter >= iNumBlockPerMap)
                        {
                            iBlockCounter = 0;
                            _nStartIndex++;

                            if (mLevelData != null)
                            {
                                if (mLevelData.Count > _nStartIndex)
                                    l_bOpen = mLevelData[_nStartIndex].m_bOpen;
                            }
                        }
                    }
                    else
                    {
                        _arryMapData[index].bOpen = false;
                    }

                    index++;
                }
            }

            // The trailing entry reuses the last UV rect reached, with the final group counter
            // minus one and the last texture index.
            _arryMapData[_arryMapData.Length - 1] = new MapMassData(_nStartIndex - 1, iNumMapTextures - 1, 0, _arryMapData.Length-1, UVRect);

            //建立切圖用UV 
            float fWidthU =  1.0f / _MapData.iNumBlocksPerMap;
            // Mask rects are one map-block wide and 0.985 tall. Block i is given x = i /
            // iNumBlocksPerMap, so with 4 blocks per map x runs 0, 0.25, 0.5, 0.75, 1.0 and on.
            float fHightU = 0.985f;
            UVRect.width = fWidthU;
            UVRect.height = fHightU;

            //初始起始值
            UVRect.x = 0;
            UVRect.y = 0;

            for (int i = 0; i < _arrayMaskUVData.Length; i++)
            { 
                iBlockCounter = (i) % iNumBlockPerMap;
                _arrayMaskUVData[i] = new MapMassData(0, 0, iBlockCounter, i, UVRect);

                //給定Y軸限制
                Rect l_Rect = _arrayMaskUVData[i].TextureRect;
                // The rect read back from each entry has its y forced to 0, which pins every mask
                // to the bottom of UV space.
                l_Rect.y = 0;
                _arrayMaskUVData[i].TextureRect = l_Rect;

                UVRect.x += fWidthU;

                iBlockCounter++;
            }


            _nStartIndex = 0;
            iBlockCounter = iNumBlockPerMap - 1;
        }

        /// <summary>
        /// Step2 , 依據區塊數量產生Mesh分布于球體上
        /// </summary>
        public void Init()
        {
            string l_sName = null;

            //首先先分析區域數量和UV
            GenerateMapUV();

            // The width uses the sector angle plus the overlap angle, converted to radians for Cos
            // and Sin.
            float fEularAngle = _MapData.fEularAngle + _MapData.fOverlapEularAngle;
            fEularAngle = fEularAngle * Mathf.Deg2Rad;

            //實際取得下方圓周上的兩點
            Vector2 l_cLower0 = new Vector2(_fRealRadius * Mathf.Cos(0), _fRealRadius * Mathf.Sin(0));
            Vector2 l_cLower1 = new Vector2(_fRealRadius * Mathf.Cos(fEularAngle), _fRealRadius * Mathf.Sin(fEularAngle));
            
            //實際取得上方圓周上的兩點
            float l_fHigherRadius = _fRealRadius + _MapData.fHeight;
            Vector2 l_cHigher0 = new Vector2(l_fHigherRadius * Mathf.Cos(0), l_fHigherRadius * Mathf.Sin(0));
            Vector2 l_cHigher1 = new Vector2(l_fHigherRadius * Mathf.Cos(fEularAngle), l_fHigherRadius * Mathf.Sin(fEularAngle));

            // Each difference is the chord between two points on a circle, 2·r·sin(θ/2). With r =
            // 100, height 20 and θ = 30°, the bottom edge is about 51.8 and the top about 62.1, so
            // each block is a trapezoid that is wider at the outer radius.
            Vector2 l_cTemp01 = l_cLower0 - l_cLower1;
            Vector2 l_cTemp12 = l_cHigher0 - l_cHigher1;

            int iTotalCount = _arryMapData.Length +6;

            int _iTotalBlocks = _MapData.iNumAllBlocks;
            float l_fAngle = 0;
            float l_fRadian = 0;

            float l_fSelfRotZ = 0;
            // Init expects Create to have filled _arryBlocks with iNumAllBlocks entries already;
            // called before that, it fails on the null array.
            for (int i = 0; i < _iTotalBlocks; i++)
            {
                l_sName = string.Format("P{0:00}", (i + 1));

                //設定父物件
                _arryBlocks[i].m_Parent = _arryBlocks[i].gameObject.transform;
                //創造Block
                _arryBlocks[i].Create(l_sName,
                                      _MapData.fEularAngle,
                                      l_fSelfRotZ,
                                      l_cTemp01.magnitude,
                                      l_cTemp12.magnitude,
                                      _MapData.fHeight,
                                      i  + m_MapStartIndex,
                                      iTotalCount, _SectorMap);

                //設定新的Center
                float l_fOffset = _MapData.fRadius - 0.0f;
                // Every block gets the same center, fRadius below the container origin.
                _arryBlocks[i].SetCenter(new Vector3(0, 0 - l_fOffset, 0), _MapData.fRadius);

                // l_fRadian stays 0, so block i gets -_fAngle × i; with _fAngle at 15, block 3
                // gets -45.
                _arryBlocks[i].SetPos(-(_fAngle + l_fRadian) * i);
            }
        }

        /// <summary>
        /// 計算地圖樣板資料
        /// </summary>
        public void GenerateMapUV()
        {
            // Refreshes SectorMap's data before the UV tables are rebuilt from it.
            _SectorMap.InitData();

            GenerateMapData();
        }

        //往下一頁
        public void MoveNext(int index)
        {
            // Does nothing until Create has built the blocks.
            if (_arryBlocks == null)
                return;

            int iTotalNumBlocks = _MapData.iNumAllBlocks;
            
            // A page is iNumBlocksPerMap entries, so page 2 with 3 blocks per map starts at entry
            // 6, and each block that gets UVs takes the next entry.
            int mapIndex = m_MapStartIndex + index * _MapData.iNumBlocksPerMap;
            for (int i = 0; i < iTotalNumBlocks; i++)
            {
                if (i < _arryBlocks.Length)
                {
                    if (_arryBlocks[i] != null)
                    {
                        Material l_mat = null;
                        int l_iIndex = _arryMapData[mapIndex]._iTextureIndex;

                        // The material is looked up by the texture index stored in the data entry,
                        // and the manager's gray degree is set for that same texture.
                        l_mat = _MapMaterailMgr.GetMaterail(_arryMapData[mapIndex]._iTextureIndex);
                        _MapMaterailMgr.SetMaterialGrayDegreeByMapIndex(l_iIndex);

                        if (l_mat == null)
                        {
                            // Outside editor mode, a missing texture is requested as an asset
                            // bundle named preMapTexture plus the two-digit texture number (index
                            // 4 gives preMapTexture05), with
                            // SectorMap.onFinishBigMapTextureLoading passed as the completion
                            // callback.
                            if (!_bEditorMode)
                            {
                                string l_sLoadTextureName = "preMapTexture" + (l_iIndex + 1).ToString("00");

                                Utility.Data.CExcutionStatusManager._Instance.addData(new Utility.Data.CAssetBundleData(l_sLoadTextureName,
                                                                  CAssetBundleEnum.EDownloadCompleteType.PREFAB, _SectorMap.onFinishBigMapTextureLoading, false, true), Utility.Data.CExcutionStatusManager.ESceneType.OTHER);
                            }
                            else
                            {
                                //是否有超過三張
                                int buffIdx = l_iIndex % CMapData._Instance.m_iMapBufferSzie;
                                // In editor mode, textures come straight from arrayTexture through
                                // a fixed pool of materials: with a buffer size of 3, texture 4
                                // uses slot 1. An index past the end of arrayTexture gives a null
                                // texture.
                                Texture2D l_texWhere = null;
                                _MapMaterailMgr.SetMaterail(buffIdx, SectorMap._Instance._Material[buffIdx]);

                                if( l_iIndex < _MapData.arrayTexture.Length )
                                    l_texWhere = _MapData.arrayTexture[l_iIndex];

                                l_mat = _MapMaterailMgr.SetTexture(l_iIndex, l_texWhere);

                                _arryBlocks[i].SetUVByIndex(mapIndex++, l_mat, SectorMap._Instance._matLockedMap);
                            }
                        }
                        else
                        {
                            // When a material is ready, the block takes it along with the UVs for
                            // the current entry.
                            _arryBlocks[i].SetMaterial(l_mat);
                            _arryBlocks[i].SetUVByIndex(mapIndex++, l_mat, SectorMap._Instance._matLockedMap);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 設定資料
        /// </summary>
        /// <param name="self_transform"></param>
        /// <param name="ObjectBasedData"></param>
        public void SetSceneViewObjectBasedData(Transform self_transform, MapObjectsData ObjectBasedData)
        {
            MapBlock l_SelectedBlock = null;

            //計算誰離此物體最近取得誰的MapData
            float fMinLength = 10000f;
            // Finds the nearest block by the distance between local positions. A block must be
            // closer than 10000 to count, and if none is, the object is left untouched.
            int iMinLengthIndex = -1;
            int iTotalMapBlock = _MapData.iNumAllBlocks;

            Vector3 l_cObjectPos = self_transform.localPosition;
            for (int i = 0; i < iTotalMapBlock; i++)
            { 
                l_SelectedBlock = _arryBlocks[i];
                Vector3 l_cDelta = (l_SelectedBlock.transform.localPosition - l_cObjectPos);
                if (l_cDelta.magnitude < fMinLength)
                {
                    fMinLength = l_cDelta.magnitude;
                    iMinLengthIndex = i;
                }
            }

            //取得Tag
            if (iMinLengthIndex != -1)
            {
                l_SelectedBlock = _arryBlocks[iMinLengthIndex];
                Transform l_TempTransform = self_transform.parent;
                // SetParent keeps the world pose, so after reparenting, the local rotation,
                // position and scale read below are relative to the nearest block.
                self_transform.SetParent(l_SelectedBlock.transform);//將Parent修改至新的

                Vector3 l_ObjectFinalRot    = self_transform.localEulerAngles;
                Vector3 l_ObjectFinalPos    = self_transform.localPosition;
                Vector3 l_ObjectFinalScale  = self_transform.localScale;

                // The depth is dropped so the stored position lies in the block's plane.
                l_ObjectFinalPos.z = 0;

                //設定資料
                ObjectBasedData.SetData(l_SelectedBlock.GetTextureIndex(),
                                l_SelectedBlock.GetMapIndex(),
                                l_cObjectPos,
                                l_ObjectFinalRot,
                                l_ObjectFinalPos,
                                l_ObjectFinalScale);

                // Restoring the parent puts the object back in its original hierarchy; the block
                // is only borrowed to measure the offsets.
                self_transform.SetParent(l_TempTransform);//重新將Parent設回去
            }
        }

        /// <summary>
        /// 設定是否啟用
        /// </summary>
        /// <param name="index"></param>
        public void SetMaskData(int index, bool bOpen)
        {
            int iNumBlockPerMap = _MapData.iNumBlocksPerMap;
            // Sets entries 1 + index·n through index·n + n, where n is the number of blocks per
            // map; with 3 blocks, index 2 sets 7, 8 and 9. An index past the end of the table
            // throws.
            int l_iStart = 1 + index * iNumBlockPerMap;
            for (int i = 0; i < iNumBlockPerMap; i++)
            {
                _arryMapData[l_iStart + i].bOpen = bOpen;
            }
        }

        /// <summary>
        /// 將地圖準備為Prefab
        /// </summary>
        public void PrepareToPrefab()
        {
            // Hides the slider if one exists, leaves editor mode and removes arrayTexture from the
            // map data, keeping it in m_TempTexture for RecoverFromPrefab.
            m_goMapSlider = GameObject.Find("MapSlider");
            if (m_goMapSlider != null)
                m_goMapSlider.SetActive(false);


            _bEditorMode = false;
            m_TempTexture = _MapData.arrayTexture;
            _MapData.arrayTexture = null;

            // Moves the small map groups under a new temporary object and remembers the first
            // group's parent, so RecoverFromPrefab can put them all back there.
            m_tfArrSmallMap = SectorController._Instance._MountObjectMgr._SmallMapGroups;
            m_tfTemp = new GameObject().transform;

            int l_iMaxSmallMap = m_tfArrSmallMap.Length;
            for (int i = 0; i < l_iMaxSmallMap; ++i)
            { 
                if(i ==0)
                    m_tfParent = m_tfArrSmallMap[i].parent;

                m_tfArrSmallMap[i].SetParent(m_tfTemp);
            }
        }

        public Material[] GetMaterials()
        {
            return _MapData.matMaterial;
        }

        public void SetMaterials(Material[] mat)
        {
            _MapData.matMaterial = mat;
        }

        /// <summary>
        /// 還原地圖
        /// </summary>
        public void RecoverFromPrefab()
        {
            if (m_goMapSlider != null)
                m_goMapSlider.SetActive(true);

            // Undoes PrepareToPrefab. Without a prior call, m_TempTexture is null, so arrayTexture
            // ends up cleared.
            _bEditorMode      = true;
            _MapData.arrayTexture = m_TempTexture;
            m_TempTexture = null;

            if (m_tfArrSmallMap != null && m_tfArrSmallMap.Length > 0)
            {
                int l_iMaxSmallMap = m_tfArrSmallMap.Length;

                for (int i = 0; i < l_iMaxSmallMap; ++i)
                {
                    // Every group goes back under the parent recorded from the first group, at
                    // zero local position and unit scale.
                    m_tfArrSmallMap[i].SetParent(m_tfParent);
                    m_tfArrSmallMap[i].localPosition = new Vector3(0, 0, 0);
                    m_tfArrSmallMap[i].localScale = new Vector3(1, 1, 1);
                }
            }

            // DestroyImmediate removes the temporary holder at once rather than at the end of the
            // frame.
            if (m_tfTemp != null)
                DestroyImmediate(m_tfTemp.gameObject);
        }

        #endregion
    }
}
