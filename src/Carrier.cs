/*
 * The carrier bot: carries resources.
 */
namespace Planetbase
{
	public class Carrier : Specialization
	{
		public Carrier()
		{
			mName = StringList.get("carrier");
			mFlags = 0;
			mValue = 200;
		}
	}
}
