/*
 * Reuses Public.CBarUnit unchanged under this game's namespace.
 */
namespace GameService023
{
    public class CBarUnit : Public.CBarUnit
    {
    }
}
