/*
 * Hands out ready-made tasks through one lazily created instance.
 */
namespace Utility.Data
{
    /**
     * 產生常用的處理工作
     **/
    public class CDataProcessingChainFactory
    {
        private static CDataProcessingChainFactory m_instance = null;

        public static CDataProcessingChainFactory _Instance
        {
            get
            {
                if (null == m_instance)
                    m_instance = new CDataProcessingChainFactory();
                return m_instance;
            }
        }

        //  由 AssetBundle 取得資源
        public IExcutionData getAssetBundleDataInventoryResources(string sBundleName, CAssetBundleEnum.EDownloadCompleteType eType, CAssetBundleData.replyResult onReplyResult = null)
        {
            // Returns a task that is already initialised, passing false for unloading all loaded
            // objects and true for unloading the bundle. It still has to be run, for example by
            // adding it to a CDataProcessingChain.
            return new CAssetBundleData(sBundleName, eType, onReplyResult, false, true);
        }
    }
}
