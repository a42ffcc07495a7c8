/*
 * One visitor transmission received by the colony: the message the player opens, and accepts to
 * let its visitors come.
 */
namespace Planetbase
{
	public class VisitorEvent
	{
	}
}
