/*
 * A kind of visitor event: who calls the colony and asks to land, in what kind and size of ship.
 * The kinds are registered in VisitorEventTypeList; the transmission text is the string keyed by
 * the class name.
 */
namespace Planetbase
{
	public abstract class VisitorEventType
	{
		protected VisitorShipType mVisitorShipType;
		protected LandingShip.Size mShipSize;

		public string getText()
		{
			return StringList.get(GetType().Name);
		}

		public VisitorShipType getVisitorShipType()
		{
			return mVisitorShipType;
		}

		public LandingShip.Size getShipSize()
		{
			return mShipSize;
		}
	}
}
