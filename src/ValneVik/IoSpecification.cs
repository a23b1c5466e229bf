using UnityEngine;

namespace ValneVik
{
    public class IoSpecification
    {
        /// 預設存檔路徑
#if UNITY_EDITOR || UNITY_STANDALONE_WIN || UNITY_METRO
        public static readonly string DEFAULT_SAVE_PATH = CConfiguration.ENVIRONMENT_DEFAULT_SAVE_PATH;
#else
        public static readonly string DEFAULT_SAVE_PATH = CConfiguration.ENVIRONMENT_DEFAULT_SAVE_PATH;
#endif

        /// 使用 www 類別讀取時的前綴字串，這個前綴字串是固定的
        public static readonly string DEFAULT_READ_WWW_PATH = "file://" + CConfiguration.ENVIRONMENT_DEFAULT_SAVE_PATH;

        public delegate void callbackString(string sData, string sName, string sError);//回呼函數原形
        public delegate void callbackStringArr(string[] sArrData, string sName, string sError);//回呼函數原形
        public delegate void callbackByteArr(byte[] byteArrData, string sName, string sError);//回呼函數原形
        public delegate void callbackStringTexture(Texture textureData, string sName, string sError);//回呼函數原形
    }
}
