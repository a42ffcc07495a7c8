/*
 * The biologist colonist: operates the food growing components and keeps them up in a food shortage.
 */
namespace Planetbase
{
	public class Biologist : Specialization
	{
		public Biologist()
		{
			mName = StringList.get("biologist");
			mFlags = 512;
		}
	}
}
