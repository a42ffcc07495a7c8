/*
 * Visitor event: Injured miners ask to land for medical help.
 */
namespace Planetbase
{
	public class VisitorEventInjuredMiners : VisitorEventType
	{
	}
}
