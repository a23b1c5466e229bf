/*
 * Gives this game its own reel type by subclassing Public.CBarUnit without adding behaviour.
 */
using UnityEngine;
using Public;

namespace GameService012
{
    public class CBarUnit : Public.CBarUnit
    {
        public CBarUnit()
        {
        }
    }
}
