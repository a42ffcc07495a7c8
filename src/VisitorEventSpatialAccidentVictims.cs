/*
 * Visitor event: Survivors of an accident in space ask for help.
 */
namespace Planetbase
{
	public class VisitorEventSpatialAccidentVictims : VisitorEventType
	{
	}
}
