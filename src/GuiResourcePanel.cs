/*
 * The resource mini panel: the colony's stock of each resource type, in columns of so many rows,
 * drawn so far below the top of the screen (under the general panel when both show).
 */
namespace Planetbase
{
	public class GuiResourcePanel
	{
		private int mRowCount;
		private float mOffset;
		private ResourceAmounts mAmounts;

		public GuiResourcePanel(int rowCount, float offset)
		{
			mRowCount = rowCount;
			mOffset = offset;
			update();
		}

		public void update()
		{
			mAmounts = Resource.getTotalAmounts();
		}

		public int getRowCount()
		{
			return mRowCount;
		}

		public float getOffset()
		{
			return mOffset;
		}

		public ResourceAmounts getAmounts()
		{
			return mAmounts;
		}
	}
}
