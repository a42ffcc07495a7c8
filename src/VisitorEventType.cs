/*
 * A kind of visitor event: who calls the colony and asks to land. The kinds are registered in
 * VisitorEventTypeList.
 */
namespace Planetbase
{
	public abstract class VisitorEventType
	{
	}
}
