/// <summary>
/// 場景中焦點物件的名稱種類
/// </summary>
public enum EObjectNameType
{
    SINGLE_NAME,
}
