/*
 * Visitor event: Irradiated workers ask to land for treatment (a regular ship of patients).
 */
namespace Planetbase
{
	public class VisitorEventIrradiatedWorkers : VisitorEventType
	{
		public VisitorEventIrradiatedWorkers()
		{
			mVisitorShipType = VisitorShipType.Patients;
			mShipSize = LandingShip.Size.Regular;
		}
	}
}
