/*
 * Base of the interactions with a whole construction, such as working at a mine.
 */
namespace Planetbase
{
	public abstract class InteractionConstruction : Interaction
	{
	}
}
