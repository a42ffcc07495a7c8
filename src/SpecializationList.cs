/*
 * Registers one instance of each colonist and bot specialization.
 */
namespace Planetbase
{
	public class SpecializationList : TypeList<Specialization, SpecializationList>
	{
		public SpecializationList()
		{
			add(new Worker());
			add(new Biologist());
			add(new Engineer());
			add(new Medic());
			add(new Guard());
			add(new Carrier());
			add(new Constructor());
		}
	}
}
