/// <summary>
/// Festival button that keeps the image's existing sprite, because setInitImage does nothing.
/// </summary>
public class CFestivalButtonMgr : CAbstractButtonMgr
{
    protected override void setInitImage()
    {
    }
}
