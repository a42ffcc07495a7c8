/*
 * Physics and render layer numbers that the game gives to its objects.
 */
namespace Planetbase
{
	public static class Layers
	{
		// Module and corridor geometry, which built components join
		public const int Constructions = 11;
	}
}
