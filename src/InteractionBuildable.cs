/*
 * Base of the interactions whose selectable is a Buildable: building it and repairing it.
 */
namespace Planetbase
{
	public abstract class InteractionBuildable : Interaction
	{
	}
}
