/*
 * The guard colonist: fights intruders.
 */
namespace Planetbase
{
	public class Guard : Specialization
	{
		public Guard()
		{
			mName = StringList.get("guard");
			mFlags = 32;
		}
	}
}
