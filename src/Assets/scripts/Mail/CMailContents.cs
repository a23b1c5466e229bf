/*
 * One reward entry of a mail: a type byte, read elsewhere as 1 money, 2 diamond or 4 lottery
 * ticket, plus its amount.
 */
namespace Mail
{
    public class CMailContents
	{
		public enum E_CONTENTS_TYPE 
		{ 
			money = 1,
            diamond = 2,
            lotteryTicket = 4,                
		}

        public byte m_bytetemType = 0;

        public uint m_iValue = 0;

        public CMailContents(byte type, uint iValue) 
        {
            m_bytetemType = type;
            m_iValue = iValue;
        }
	}
}
