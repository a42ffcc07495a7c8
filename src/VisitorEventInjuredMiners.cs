/*
 * Visitor event: Injured miners ask to land for medical help (a regular ship of patients).
 */
namespace Planetbase
{
	public class VisitorEventInjuredMiners : VisitorEventType
	{
		public VisitorEventInjuredMiners()
		{
			mVisitorShipType = VisitorShipType.Patients;
			mShipSize = LandingShip.Size.Regular;
		}
	}
}
