/*
 * Base for notice views; subclasses show an entry, and closing goes through the logger's shared
 * instance.
 */
using UnityEngine;

namespace Lobby
{
	public abstract class ANoticeView : MonoBehaviour
	{
		public abstract void runActive (NotificationLogger.Data data);

		public void closeActive()
		{
			NotificationLogger._instance.closeActive ();
		}
	}
}
