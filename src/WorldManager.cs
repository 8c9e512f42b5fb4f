/*
 * Declares an empty singleton on the shared SSingleton base.
 */
using UnityEngine;

public class WorldManager : SSingleton<WorldManager>
{
}
