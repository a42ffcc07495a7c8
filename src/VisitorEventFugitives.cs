/*
 * Visitor event: Fugitives ask the colony for shelter.
 */
namespace Planetbase
{
	public class VisitorEventFugitives : VisitorEventType
	{
	}
}
