/*
 * Visitor event: Wounded soldiers ask to land for medical help (a large ship of patients).
 */
namespace Planetbase
{
	public class VisitorEventWoundedSoldiers : VisitorEventType
	{
		public VisitorEventWoundedSoldiers()
		{
			mVisitorShipType = VisitorShipType.Patients;
			mShipSize = LandingShip.Size.Large;
		}
	}
}
