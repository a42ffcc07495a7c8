/*
 * The worker colonist: mines and builds.
 */
namespace Planetbase
{
	public class Worker : Specialization
	{
		public Worker()
		{
			mName = StringList.get("worker");
			mFlags = 1 | Character.Flag.Build;
		}
	}
}
