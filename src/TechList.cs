/*
 * Registers one instance of each technology.
 */
namespace Planetbase
{
	public class TechList : TypeList<Tech, TechList>
	{
		public TechList()
		{
			add(new TechSuperconductors());
		}
	}
}
