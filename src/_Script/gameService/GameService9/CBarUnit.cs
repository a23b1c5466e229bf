/*
 * Declares a GameService009 bar unit that adds nothing to Public.CBarUnit.
 */
using UnityEngine;
namespace GameService009
{
	public class CBarUnit : Public.CBarUnit	
	{
	}
}
