/*
 * Layer masks that limit which parts of a model a colour tint reaches.
 */
namespace Planetbase
{
	public static class ColorMask
	{
		// The layer of built components
		public const int Built = 1 << Layers.Constructions;
	}
}
