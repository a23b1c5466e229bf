/*
 * Plain data classes for codes; UserCode starts with code 255 and both positions -1 until they are
 * set.
 */
namespace GameService013
{
    public class WiningCode
    {
        public byte m_Code;
        public bool m_SpecialCode;
    }

    public class UserCode
    {
        public byte code=255;
        public int iTablePos = -1;
        public int iScratchPos = -1;
        public bool bSpecial;
        public bool bWining;

    }
}
