/*
 * The medic colonist: heals the others; on alert duty with the guards.
 */
namespace Planetbase
{
	public class Medic : Specialization
	{
		public Medic()
		{
			mName = StringList.get("medic");
			mFlags = 4;
		}
	}
}
