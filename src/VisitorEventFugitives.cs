/*
 * Visitor event: Fugitives ask the colony for shelter (a regular ship of travellers).
 */
namespace Planetbase
{
	public class VisitorEventFugitives : VisitorEventType
	{
		public VisitorEventFugitives()
		{
			mVisitorShipType = VisitorShipType.Travellers;
			mShipSize = LandingShip.Size.Regular;
		}
	}
}
