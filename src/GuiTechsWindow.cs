/*
 * The list of technologies, opened from a "tech acquired" message.
 */
using UnityEngine;

namespace Planetbase
{
	public class GuiTechsWindow : GuiWindow
	{
		public override void render(GuiRenderer renderer, Rect rect)
		{
			throw new System.NotImplementedException("messages");
		}
	}
}
