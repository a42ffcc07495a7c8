/*
 * A mutable int shared by reference, so that a change made by one holder is seen by all.
 */
namespace Planetbase
{
	public class RefInt
	{
		private int mValue;

		public RefInt(int value)
		{
			mValue = value;
		}

		public int get()
		{
			return mValue;
		}

		public void set(int value)
		{
			mValue = value;
		}
	}
}
