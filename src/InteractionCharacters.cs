/*
 * Base of the interactions between two characters, the selectable being the other character (a
 * medic healing a patient, an engineer repairing a bot).
 */
namespace Planetbase
{
	public abstract class InteractionCharacters : Interaction
	{
	}
}
