/*
 * A member of the colony: a human with a specialization (worker, biologist, engineer, medic, guard).
 */
namespace Planetbase
{
	public class Colonist : Human
	{
		// The nearest living colonist still on their feet, or null
		public static Colonist findNearestStanding(Character from)
		{
			throw new System.NotImplementedException("disasters");
		}
	}
}
