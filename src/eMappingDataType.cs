/// <summary>
/// 映射資料所屬的組件類型
/// </summary>
public enum eMappingDataType
{
	/// <summary>
	/// Value 0, so an unset field of this type holds NONE.
	/// </summary>
	NONE,
	IMAGE,
	BUTTON,
	SCRIPT,
	MESHRENDERER,
	AUDIOSOURCE,
	PREFAB,
	SPRITE_RENDERER,
}
