/// <summary>
/// 教學步驟要找的物件：場景物件，或打開的介面(DialogMgr 目前的視窗)
/// </summary>
public enum EObjectType
{
    SCENE,
    UI,
}
