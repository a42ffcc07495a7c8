/*
 * The playable planets, in the order of the location screen: the list index is the planet index.
 */
namespace Planetbase
{
	public class PlanetList : TypeList<Planet, PlanetList>
	{
		public PlanetList()
		{
			add(new PlanetClassD());
			add(new PlanetClassF());
			add(new PlanetClassM());
		}
	}
}
