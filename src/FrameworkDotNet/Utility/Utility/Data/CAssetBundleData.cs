/*
 * Loads one AssetBundle through CBundleLoadMgr as a step of a data chain. It reads the GameObject
 * whose asset name equals the bundle name and replies with it. runAction does the load, reply and
 * optional unload, and sortOutData turns the prefab into the Data result, instantiating it only
 * for the PREFAB type.
 */
using System.Collections;
using UnityEngine;

namespace Utility.Data
{
    /**
     * AssetBundle 載入: 由 [CBundleLoadMgr] 取得 bundle, 讀出同名的 prefab, 產生實體後回覆
     **/
    public class CAssetBundleData : ADataConverterPackage<GameObject, GameObject>
    {
        private string m_sBundleName = string.Empty;
        private CAssetBundleEnum.EDownloadCompleteType m_eType;
        private bool m_bUnloadAllLoadedObjects = false;
        private bool m_bUnloadBundle = true;
        private float m_fProgress = 0f;

        public override float _fProgress
        {
            get { return m_fProgress; }
            set { m_fProgress = value; }
        }

        public CAssetBundleData(string sBundleName, CAssetBundleEnum.EDownloadCompleteType eType, replyResult onReplyResult = null, bool bUnloadAllLoadedObjects = false, bool bUnloadBundle = true)
        {
            m_sBundleName = sBundleName;
            m_eType = eType;
            m_replyResult = onReplyResult;
            m_bUnloadAllLoadedObjects = bUnloadAllLoadedObjects;
            m_bUnloadBundle = bUnloadBundle;

            init();
        }

        public override IEnumerator runAction()
        {
            if (!_bInOperation)
                yield break;

            AssetBundle bundle = CBundleLoadMgr.getInstance().loadBundle(m_sBundleName);
            yield return null;  //  與非同步載入相同, 下一幀取得

            GameObject prefab = null;
            if (null != bundle)
                prefab = bundle.LoadAsset<GameObject>(m_sBundleName);

            // Progress goes straight from 0 to 1 because the load is a single step.
            m_fProgress = 1f;
            m_unityactionProgress();
            reply(prefab);

            // Unloading comes only after reply has been given the prefab;
            // m_bUnloadAllLoadedObjects is passed through to the manager unchanged.
            if (m_bUnloadBundle)
                CBundleLoadMgr.getInstance().unloadBundle(m_sBundleName, m_bUnloadAllLoadedObjects);
        }

        protected override void sortOutData(GameObject prefab)
        {
            m_data = new Data();
            // A missing bundle or a missing asset leaves prefab null: the error text is set and
            // logged, and m_result is left unset.
            if (null == prefab)
            {
                m_data.m_sError = "AssetBundle [" + m_sBundleName + "] has no prefab";
                Debug.LogError(m_data.m_sError);
                return;
            }

            if (m_eType == CAssetBundleEnum.EDownloadCompleteType.PREFAB)
            {
                m_data.m_result = Object.Instantiate(prefab);
                // Instantiate appends "(Clone)" to the name, so copying the prefab name back keeps
                // it equal to the bundle asset name.
                m_data.m_result.name = prefab.name;
            }
        }
    }
}
