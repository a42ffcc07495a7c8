/*
 * Visitor event: Stranded travellers ask to stay a while (a large ship of travellers).
 */
namespace Planetbase
{
	public class VisitorEventStrandedTravellers : VisitorEventType
	{
		public VisitorEventStrandedTravellers()
		{
			mVisitorShipType = VisitorShipType.Travellers;
			mShipSize = LandingShip.Size.Large;
		}
	}
}
