/*
 * Visitor event: Stranded travellers ask to stay a while.
 */
namespace Planetbase
{
	public class VisitorEventStrandedTravellers : VisitorEventType
	{
	}
}
