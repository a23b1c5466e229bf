/*
 * Holds the lobby map's layout settings as a scene-wide singleton. The static accessor returns the
 * instance cached in Awake, or else one found in the scene, and doDestroy clears that cache. Clone
 * copies another instance's settings, then derives the map count, buffer size and opened-page
 * count from the copied per-texture and texture counts.
 */
using UnityEngine;

namespace LobbyMap{
	public class CMapData : MonoBehaviour {
		public bool bMode = true;   //true mean formal data; false mean test formal
		
		public float fRadius = 2800f;
		
		public float fEularAngle = 5f;

		public float fOffset;
		public float fOverlapEularAngle = 0.02f;
		
		public float fHeight = 720f;   //360, 720, 1080
		
		public Material[] matMaterial;	//Total Blocks
		
		public int iNumAllBlocks = 8;
		public int iNumBlocksPerMap = 6;
		public int iLevelPerMap = 6;
		
		public Vector2 NumBlockofTexture = new Vector2(2,4);	//(1,1) -> 1000*1000
															//(2,4) -> 2000*1000
		
		
		public System.Collections.Generic.List<MapLevelsData> mLevel;

		public GameObject m_LevelObject;


		public int iNumMapTextures = 3;
		public int iNumAllMapsPerTexture = 6;  //number of maps in one texture

		public int iMaxStages;
		public int iUserDefinedMaxStages;
		public int iNumMaxMaps;
		public int m_iNumOfOpenedMapPages;

		public int m_iMapBufferSzie;

		
		public Texture2D[] arrayTexture;
		
		/// <summary>
		/// Runs with the field initializer values: 6 levels per map × 6 maps per texture × 3
		/// textures gives iMaxStages = 108 and a 3-slot texture array.
		/// </summary>
		public CMapData() {
			arrayTexture = new Texture2D[ iNumMapTextures ];
			
			iMaxStages = iLevelPerMap* iNumAllMapsPerTexture * iNumMapTextures;
			iUserDefinedMaxStages = iMaxStages;
		}
		
		private static CMapData m_MapData = null;
		/// <summary>
		/// Searches the scene only while nothing is cached. Awake overwrites the cache, so the most
		/// recently awakened component wins.
		/// </summary>
		public static CMapData _Instance{
			get{
				if(m_MapData == null)
					m_MapData = FindObjectOfType(typeof(CMapData)) as CMapData;
				return m_MapData;
			}
		}
		
		
		void Awake(){
			m_MapData = this;
		}
		
		/// <summary>
		/// After this, the next _Instance access searches the scene again.
		/// </summary>
		public static void doDestroy(){
			m_MapData = null;
		}
		
		/// <summary>
		/// The lists, arrays and the level object are copied by reference, so both instances share
		/// them.
		/// </summary>
		public void Clone(CMapData data){
			bMode = data.bMode;
			
			fRadius = data.fRadius;
			
			fEularAngle = data.fEularAngle;
			fOverlapEularAngle = data.fOverlapEularAngle;
			
			fHeight = data.fHeight;
			
			iNumAllBlocks = data.iNumAllBlocks;
			
			iNumBlocksPerMap = data.iNumBlocksPerMap;
			
			fOffset = data.fOffset;
			
			iLevelPerMap = data.iLevelPerMap;
			
			matMaterial = data.matMaterial;
			
			NumBlockofTexture = data.NumBlockofTexture;

			mLevel = data.mLevel;
			m_LevelObject = data.m_LevelObject;
			iNumMapTextures = data.iNumMapTextures;
			iNumAllMapsPerTexture = data.iNumAllMapsPerTexture;

			iMaxStages = data.iMaxStages;
			iUserDefinedMaxStages = data.iUserDefinedMaxStages;

			arrayTexture = data.arrayTexture;

			// These are derived rather than copied. With the defaults, 6 maps per texture × 3
			// textures gives 18 maps, an 18-slot buffer and 18 opened pages.
			iNumMaxMaps = iNumAllMapsPerTexture * iNumMapTextures;
			m_iMapBufferSzie = iNumAllMapsPerTexture * 3;
			m_iNumOfOpenedMapPages = iNumMaxMaps;
		}
	}
}
