/// <summary>
/// 腳本欄位的處理方式
/// </summary>
public enum eFieldProcessType
{
    /// <summary>
    /// UNKNOWN is 0, the default of an unset field of this type.
    /// </summary>
    UNKNOWN,
    SINGLE_FIELD_DATA,
    ARRAY_DATA,
    LIST_DATA,
    NESTED_STRUCTURE_DATA,
}
