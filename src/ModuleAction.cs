/*
 * The moments of a module's life that have a sound of their own: its ambient loop while it runs,
 * the start, loop and end of turning toward the wind or sun, and the release of stored power or
 * water.
 */
namespace Planetbase
{
	public enum ModuleAction
	{
		Ambient,
		TurnStart,
		TurnLoop,
		TurnEnd,
		Release
	}
}
