/*
 * Runs a bonus round from start to finish: StartBonus checks the type and plays the cutscene,
 * whose end queues an asset bundle load of the matching prefab. When the prefab arrives, the bonus
 * game gets the camera and the end callback, the main game and the coin display are hidden, and
 * the byte data is passed last. When the bonus game reports its end, its object is destroyed and
 * the score and record go to the callback given to Init.
 */
using UnityEngine;

namespace Public
{
	using Utility.Data;

    public class BonusSelector : MonoBehaviour
    {
		public enum EBonusGame : int
        {
            NOBONUS = 0,
            DICE_GAME = 1,
            COLOR_GAME = 2,
            POKER_GAME = 3,
            PENGINE_GAME = 4,
            RICH_GAME = 5,
            CUP_GAME = 6,
            SHOOTING_GAME = 7
        };

		/// <summary>
		/// Indexed by bonus type; entry 0 holds no prefab name.
		/// </summary>
		private string[] m_sArrAssetBundlePrefebName = new string[]{ null, "prebonus01", "prebonus02", "prebonus03", "prebonus04", "prebonus05", "prebonus06", "prebonus07" };

		[SerializeField]
		private CutscenesAni m_CutscenesAni = null;

		[SerializeField]
		private Canvas[] m_canvsAryCutsence = null;

		private BonusEndCallBack m_CallBack;

		private GameObject m_goBonusGame;
		private GameInstance m_GameInstance;
		private BonusGameInstance m_BonusGameInst;
		private int m_iCurBonusType;
		private byte[] m_btData;
		private Camera m_camGameCamera;

		public void Init(BonusEndCallBack _CallBack)
		{
			m_CallBack = _CallBack;
            if (null != Lobby.Lobby.m_lobby)
            {
                for(int i = 0 ; i < m_canvsAryCutsence.Length ; ++i)
                {
    				m_canvsAryCutsence[i].worldCamera = Lobby.Lobby.m_lobby.m_lobyCamera;
                }
            }
            else
            {
                for(int i = 0 ; i < m_canvsAryCutsence.Length ; ++i)
                {
    				m_canvsAryCutsence[i].worldCamera = Camera.main;
                }
            }
			m_CutscenesAni.Init();
		}

		public void StartBonus(int _iBonusType, byte[] _btData, Camera _camGameCamera, GameInstance _GameInstance)
		{
			m_iCurBonusType = _iBonusType;
			// Valid types are 0 to 7, the array having 8 entries; any other value ends the bonus
			// at once with score 0 and an empty record.
			if (0 <= m_iCurBonusType && m_iCurBonusType < m_sArrAssetBundlePrefebName.Length)
			{
				m_btData = _btData;
				m_camGameCamera = _camGameCamera;
				m_GameInstance = _GameInstance;
				PlayStartCutscenes();
			}
			else if (m_CallBack != null)
			{
				m_CallBack(0, string.Empty);
			}
		}

		private void PlayStartCutscenes()
		{
			m_CutscenesAni.gameObject.SetActive(true);
			m_CutscenesAni.PlayCutscenes(m_iCurBonusType, OnStartCutscenesOver);
		}

		private void OnStartCutscenesOver()
		{
			Utility.Data.IExcutionData _data = new Utility.Data.CAssetBundleData(m_sArrAssetBundlePrefebName[m_iCurBonusType], CAssetBundleEnum.EDownloadCompleteType.PREFAB, CreateBonusGame, false, true);
			Utility.Data.CExcutionStatusManager._Instance.addData(_data, Utility.Data.CExcutionStatusManager.ESceneType.GAME);
		}

		private void CreateBonusGame(Utility.Data.ADataConverterPackage<GameObject, GameObject>.Data _data)
		{ 
			m_goBonusGame = _data.m_result;
			m_CutscenesAni.gameObject.SetActive(false);

			m_BonusGameInst = m_goBonusGame.GetComponent(typeof(BonusGameInstance)) as BonusGameInstance;
			m_BonusGameInst.SetCanvasCamera(m_camGameCamera);
			// Camera and callback are set before InitialGameData, so a GameOver raised while the
			// data is handled still reaches OnBonusGameOver.
			m_BonusGameInst.Init (OnBonusGameOver);

			m_GameInstance.SetGameActive (false);
			Lobby.CCoinAniMgr.Instance.setCoinDisplay(false);


            m_BonusGameInst.InitialGameData(m_btData);
		}

		private void OnBonusGameOver(int _iClientScore, string _sBonusRecord)
		{
			Destroy(m_goBonusGame);

			if (m_CallBack != null)
			{
				m_CallBack(_iClientScore, _sBonusRecord);
			}
        }
    }
}
