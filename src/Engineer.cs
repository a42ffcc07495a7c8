/*
 * The engineer colonist: operates the machines, repairs constructions with sparks and repairs bots.
 */
namespace Planetbase
{
	public class Engineer : Specialization
	{
		public Engineer()
		{
			mName = StringList.get("engineer");
			mFlags = 4 | Character.Flag.UsesSparks;
		}
	}
}
