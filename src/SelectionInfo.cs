/*
 * One candidate of a selection ray: the object hit and its distance; the nearest one wins.
 */
namespace Planetbase
{
	public class SelectionInfo
	{
		private Selectable mSelectable;
		private float mDistance;

		public SelectionInfo(Selectable selectable, float distance)
		{
			mSelectable = selectable;
			mDistance = distance;
		}

		public Selectable getSelectable()
		{
			return mSelectable;
		}

		public float getDistance()
		{
			return mDistance;
		}
	}
}
