/*
 * Holds canned packets for offline testing: five byte arrays, with ETestPack values used as
 * indexes into the table. getInitPack returns the entry at index 4, which GameRoot feeds to
 * gameInitialData in test mode. getGamePack returns whichever entry setGamePack last chose, and
 * index 0 until it is called.
 */
namespace GameService003
{
	public class TestPack{
		public enum ETestPack{
			NO_REWARD = 0,
			NOMAL = 1,
			WILD_3 = 2,
			BONUS = 3,
			INIT = 4,
		}
		
		public ETestPack m_eTestPack;
		#region 測試全列表
		/// <summary>
		/// Arrays are returned directly rather than copied, so a caller that edits one changes it
		/// for every later call.
		/// </summary>
		readonly byte[][]	m_btArySet = new byte [][] {
			//n = 0, 盤面無獎
			new byte[] { 
				(byte)0x15, (byte)0x01, (byte)0x00, (byte)0x00, (byte)0x52, 
				(byte)0x6c, (byte)0x00, (byte)0x00, (byte)0x00, (byte)0x00, 
				(byte)0x6a, (byte)0x59, (byte)0x24, (byte)0x32, (byte)0x07,
				(byte)0xb6, (byte)0x70, (byte)0x70
			}, 
			//n = 1, 盤面有獎
			new byte[] { 
				(byte)0x15, (byte)0x01, (byte)0x00, (byte)0x00, (byte)0x52, 
				(byte)0x94, (byte)0x00, (byte)0x00, (byte)0x00, (byte)0xa0, 
				(byte)0x22, (byte)0xb0, (byte)0x34, (byte)0x1a, (byte)0x38,
				(byte)0x04, (byte)0x39, (byte)0x80
			}, 
			//n = 2, 滿萬能 
			new byte[] { 
				(byte)0x15, (byte)0x01, (byte)0x00, (byte)0x00, (byte)0x5a, 
				(byte)0xaa, (byte)0x00, (byte)0x00, (byte)0x00, (byte)0x00, 
				(byte)0x30, (byte)0xb5, (byte)0x42, (byte)0x1b, (byte)0xa2,
				(byte)0xa9, (byte)0xb4, (byte)0x40
			},
			//n = 3, 有王冠
			new byte[] { 
				(byte)0x15, (byte)0x01, (byte)0x00, (byte)0x00, (byte)0x52, 
				(byte)0x08, (byte)0x00, (byte)0x00, (byte)0x00, (byte)0x00, 
				(byte)0x07, (byte)0x8b, (byte)0x1a, (byte)0xab, (byte)0x29,
				(byte)0x4a, (byte)0x99, (byte)0x90
			},
			//n = 4, 
			//InitData
			new byte[] { 
				(byte)0x0b, (byte)0xa9, (byte)0x17, (byte)0x49, (byte)0xb6, 
				(byte)0x07, (byte)0x4a, (byte)0x4b, (byte)0x10
			}
		};  
		#endregion
		
		public TestPack(){}
		
		public  byte[] getInitPack(){
			return m_btArySet [4];
		}
		
		public byte[] getGamePack(){
			// An ETestPack value cast from outside 0 to 4 throws IndexOutOfRangeException here.
			return m_btArySet [(int)m_eTestPack];
		}
		
		public void setGamePack(ETestPack _eTestPack){
			m_eTestPack = _eTestPack;
		}
		
		
		
		
	}
}
