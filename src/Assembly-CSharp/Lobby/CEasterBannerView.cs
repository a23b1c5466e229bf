/// <summary>
/// Easter banner that uses CAbstractLobbyEventBanner unchanged.
/// </summary>
public class CEasterBannerView : CAbstractLobbyEventBanner
{
}
