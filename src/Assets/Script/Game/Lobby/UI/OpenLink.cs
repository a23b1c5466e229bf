using UnityEngine;

namespace Lobby
{
	/// <summary>
	/// 以系統瀏覽器開啟外部連結 (設定頁的更多遊戲/建議/幫助/粉絲專頁, Banner 的粉絲專頁)
	/// </summary>
	public static class OpenLink
	{
		public static void openURL(string sURL)
		{
			Application.OpenURL(sURL);
		}
	}
}
