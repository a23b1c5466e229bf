/*
 * A derived bar unit with empty Start and Update hooks.
 */
namespace GameService032
{
	public class CBarUnit : Public.CBarUnit
	{
		private void Start()
		{
		}
		private void Update()
		{
		}
	}
}
