/*
 * The font family of a GUI style: the body font or the title font.
 */
namespace Planetbase
{
	public enum FontType
	{
		Normal,
		Title
	}
}
