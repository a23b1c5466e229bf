/// <summary>
/// SearchFcousObject 搜尋焦點物件的階段
/// </summary>
public enum eSEARCH_STEP
{
    /// <summary>
    /// Values follow declaration order, from NONE as 0 to NEXT_FOCUSOBJECT as 10.
    /// </summary>
    NONE,
    SEARCH_INIT,
    SEARCHING,
    SEARCH_RESULT,
    RECORD_AND_TRANSFORM,
    MOVE_FOCUS_OBJECT_TO_GUIDE,
    MOVE_MASK_TO_FOCUS_OBJECT,
    START_WORKING,
    WAIT_FOR_0_5S,
    INTERACTABLE,
    NEXT_FOCUSOBJECT,
}
