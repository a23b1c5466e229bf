using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Public;
using Utility;
using GameService011;

using Utility.Data;
using RecordStatus = Public.RecordStatus;
namespace GameService011
{
	public class GameService11Main : GameInstance
	{
		public CGameControlMgr			m_GameControlMgr;
		[SerializeField]
		private GameService11Controler	m_Game11Control;
		
		private int[]					data;
		
		private static	int	MAX_UNIT = 15;
		private static	int	MAX_ICONTYPE = 12;

		private static	int MIN_BET = 1000;
		[SerializeField]
		private	GameObject				m_prefabCustomWinEffect;
		[SerializeField]
		private	Sprite[]				m_sprIcon;

        /// <summary>
        /// 按下開始
        /// </summary>
		public	void OnPlayClick()
		{
			m_Game11Control.StartRun();

			if(GameNetworkMgr._bOffline)
			{
				data = new int[ 15 ];
				for( int i = 0; i < 15; i++ )
				{
					data[ i ] = Random.Range( 0, 8 );
				}

				if( data != null && data.Length == 15 )
				{
					m_Game11Control.SetResult( data );
				}
			}
			else
			{
				DebugMgr.Log(m_Game11Control.getBetMoney()/1000);
				bool bSand = GameNetworkMgr.Current.su(new byte[] { 0x14 , (byte)( m_Game11Control.getBetMoney()/1000 ) });
			}
		}

        #region 初始化
        public override void CustomInit()
		{
			addWaitMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_GAME_CONTORL);
			addWaitMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_WIN_EFFECT);
			addWaitMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_BIG_WIN_EFFECT);

			CDataProcessingChain chain = new CDataProcessingChain(UILoading.ELoadType.NONE, false);

            chain.addData(new CAssetBundleData("preUIGameControl", CAssetBundleEnum.EDownloadCompleteType.PREFAB, new ADataConverterPackage<GameObject, GameObject>.replyResult(setGameControlMgr), false, true));

			GameObject pWinEffect = GameObject.Instantiate( m_prefabCustomWinEffect );
			if( null != pWinEffect.GetComponent( typeof( IComboWinEffect ) ) )
			{
				OnWinEffectCallback( pWinEffect );
			}
			else
			{
				chain.addData(new CAssetBundleData("preUIWinScore", CAssetBundleEnum.EDownloadCompleteType.PREFAB, new ADataConverterPackage<GameObject, GameObject>.replyResult(OnWinEffectCallback), false, true));
			}
			chain.addData(new CAssetBundleData("preUIBigWin", CAssetBundleEnum.EDownloadCompleteType.PREFAB, new ADataConverterPackage<GameObject, GameObject>.replyResult(OnBigWinCallback), false, true));

			CExcutionStatusManager._Instance.addData(chain, CExcutionStatusManager.ESceneType.GAME);
		}


		private	void	OnWinEffectCallback( ADataConverterPackage<GameObject,GameObject>.Data data )
		{
			OnWinEffectCallback( data.m_result );
		}


		private	void	OnBigWinCallback( ADataConverterPackage<GameObject,GameObject>.Data data )
		{
			OnBigWinCallback( data.m_result );
		}

		private void	OnWinEffectCallback( GameObject _go )
		{
			m_Game11Control.SetWinEffect( _go );
			completeMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_WIN_EFFECT);
		}

		private void	OnBigWinCallback( GameObject _go )
		{
			m_Game11Control.SetBigWin( _go );
			completeMatter(RecordStatus.EDeliveryRelayStation.BUNDLE_BIG_WIN_EFFECT);
		}

		/// <summary>
        /// 設置轉換器
        /// </summary>
        /// <param name="_go"></param>
		protected override void OnObtainGameControlCallback( GameObject _go )
		{
			m_GameControlMgr = (CGameControlMgr)m_GameControlStructure;
			m_GameControlMgr.SetCanvasCamera( m_GameCamera );
			m_GameControlMgr.gamehelp = m_gamehelp;
			m_GameControlMgr.onStartGame.AddListener( OnPlayClick );
			if(m_gamehelp != null)
                m_gamehelp.ShowHelp(false);

		}

        #endregion
		
		/// <summary>
        /// 傳入圖示取得sprite
        /// </summary>
        /// <param name="_iSymbol"></param>
        /// <returns></returns>
		private Sprite getSymbolSprite( int _iSymbol )
		{
			Sprite returnVal = null;
			if( 0 <= _iSymbol && m_sprIcon.Length > _iSymbol )
			{
				returnVal = m_sprIcon[_iSymbol];
			}
			return returnVal;
		}

		// base virtual function
        /// <summary>
        /// 初始骰子
        /// </summary>
        /// <param name="data"></param>
		public override void gameInitialData(byte[] data)
		{
			m_Game11Control.Initial( m_GameControlMgr );
		}


		public override void backToSelector()
		{
		}

        #region 網路封包處理
        public override void NetworkHandle(ref byte[] data)
		{
			if( data[0] == 0x13 )
			{
				Public.BonusMgr.Instance.StartBonus( data, this, m_Game11Control.BonusOver );
			}

			switch( data[0] )
			{
			case 0x0B:
				RevInitial( ref data );
				break;
			case 0x14:
				RcvGameStart( ref data );
				break;
			}
		}
        #endregion

        // InitialComplete Event
        public override void initEventSymbolSprite()
		{
			m_CallbackGetSymbolSprite = getSymbolSprite;
		}

		// RcvInitial
		private void RevInitial(ref byte[] Data)
		{
			ByteArray Reader = new ByteArray(Data);
			Reader.position = 1;
			int[]	iAryResult = new int[ 15 ];
			for( int i =0; i < 15;i++ )
			{
				iAryResult[ i ] = Reader.readUnsignedByte();
			}
			m_Game11Control.ResetAssign( iAryResult );
		}

        /// <summary>
        /// 開始骰子
        /// 併直式排列
/* 標準釋例
    全部3B
    結果:20 
   SLOT:0B 0B 0B 0B 0B 3B 3B 3B 3B 3B 3B 0B 0B 0B 0B 0B 3B 3B 3B 3B 3B 0B 0B 0B 0B 0B 3B 3B 3B 3B 3B 0B 0B 0B 0B 0B 3B 3B 3B 3B 3B 0B 0B 0B 0B 0B 3B 3B 3B 3B 3B 0B 0B 0B 0B 0B 3B 3B 3B 3B 3B 0B 0B 0B 0B 0B 3B 3B 3B 3B 3B 0B 0B 0B 0B 0B 3B 3B 3B 3B 3B 0B 0B 0B 0B 0B 3B 3B 3B 3B 3B 0B 0B 0B 0B 0B 3B 3B 3B 3B 3B FF 
   point:186A0
   cash:0
*/
	    ///  解析程式模組
        /// </summary>
        /// <param name="Data"></param>
		private void RcvGameStart(ref byte[] Data)
		{
			ByteArray Listener = new ByteArray(Data);

			if( Data[1] != (byte)MainService.EResultCode.SUCCESS )
			{
				Listener.position = 2;
                MainService.ShowErrorMsgAndGoLobby(Listener, "gameService011\\GameService011Main\\RcvGameStart", 3);
				return;
			}
			
			m_Game11Control.setData( Data );

			Listener.position = 2;
			uint	uiJackPotpoint = Listener.readUInt( 4 );
			uint	uiScore = Listener.readUInt( 4 );

			m_Game11Control.iServerScore = (int)uiScore;

			setServerGameResult( ref Data, uiJackPotpoint, uiScore );

			byte bResult;
            int i;
			List< int > AryIconType = new List< int >();
			for (i=0; i < (Listener.Count - 10); i++ )
			{
				bResult = Listener.readUnsignedByte();
				if( bResult != 0xFF )
				{
					AryIconType.Add( bResult & 0x0F );
					AryIconType.Add( ( bResult & 0xF0 ) >> 4 );
                }else
                {
                    break;
                }
			}
                    int[] result = new int[15];
                    int idx = 0;
                    for (int j = 0; j < 5; j++)
                    {
                        for (int x = (3 - 1); x >= 0; x--)
                        {
                            result[idx] = AryIconType[j + x * 5];
                            idx++;
                        }
                    }
                    m_Game11Control.SetResult(result);
                    AryIconType.RemoveRange(0, 15);
                    m_Game11Control.setExtraData(AryIconType);
                }
	}
}
