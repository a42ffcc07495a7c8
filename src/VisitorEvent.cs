/*
 * One visitor transmission received by the colony: the message the player opens, and accepts to
 * let its visitors come.
 */
namespace Planetbase
{
	public class VisitorEvent
	{
		private VisitorEventType mEventType;

		public VisitorEvent(VisitorEventType eventType)
		{
			mEventType = eventType;
		}

		public VisitorEventType getEventType()
		{
			return mEventType;
		}
	}
}
