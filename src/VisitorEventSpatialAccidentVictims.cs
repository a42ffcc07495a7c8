/*
 * Visitor event: Survivors of an accident in space ask for help (a large ship of patients).
 */
namespace Planetbase
{
	public class VisitorEventSpatialAccidentVictims : VisitorEventType
	{
		public VisitorEventSpatialAccidentVictims()
		{
			mVisitorShipType = VisitorShipType.Patients;
			mShipSize = LandingShip.Size.Large;
		}
	}
}
