/*
 * Size classes of the GUI's fonts, scaled to the screen by GuiRenderer.
 */
namespace Planetbase
{
	public enum FontSize
	{
		Normal,
		Large,
		VeryLarge,
		Huge
	}
}
