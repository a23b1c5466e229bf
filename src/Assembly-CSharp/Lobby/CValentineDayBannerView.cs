/// <summary>
/// Valentine's Day banner that uses CAbstractLobbyEventBanner unchanged.
/// </summary>
public class CValentineDayBannerView : CAbstractLobbyEventBanner
{
}
