/// <summary>
/// 步驟開始前要找的物件：名稱(場景物件的路徑，或介面的 bundle 名稱)與是否已找到
/// </summary>
[System.Serializable]
public class FocusObjectInScene
{
    public string m_Name = string.Empty;
    public EObjectNameType m_eObjectNameType;
    public bool m_bFound;

    /// <summary>
    /// Copies all three fields, the found flag included, so the copy starts in the source's search
    /// state.
    /// </summary>
    public void Clone(FocusObjectInScene data)
    {
        m_Name = data.m_Name;
        m_eObjectNameType = data.m_eObjectNameType;
        m_bFound = data.m_bFound;
    }
}
