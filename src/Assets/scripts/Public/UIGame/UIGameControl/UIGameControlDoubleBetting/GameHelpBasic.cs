/*
 * A concrete GameHelp with no changes, so the panel can be added as a component.
 */
using UnityEngine;

public class GameHelpBasic : GameHelp
{
}
