/// <summary>
/// AssetBundle 載入完成後的資源型態
/// </summary>
public class CAssetBundleEnum
{
    public enum EDownloadCompleteType
    {
        PREFAB = 0,
    }
}
