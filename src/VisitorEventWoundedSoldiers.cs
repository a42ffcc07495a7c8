/*
 * Visitor event: Wounded soldiers ask to land for medical help.
 */
namespace Planetbase
{
	public class VisitorEventWoundedSoldiers : VisitorEventType
	{
	}
}
