/*
 * The constructor bot: builds and repairs constructions with sparks.
 */
namespace Planetbase
{
	public class Constructor : Specialization
	{
		public Constructor()
		{
			mName = StringList.get("constructor");
			mFlags = Character.Flag.Build | Character.Flag.UsesSparks;
			mValue = 300;
		}
	}
}
