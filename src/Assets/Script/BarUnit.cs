/*
 * Declares an empty reel unit that inherits all its behaviour from Public.CBarUnit.
 */
using UnityEngine;

namespace GameService017
{
    #region Class
    public class CBarUnit : Public.CBarUnit
    {

    }
    #endregion
}
