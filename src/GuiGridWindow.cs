/*
 * The power and water grid controls.
 */
using UnityEngine;

namespace Planetbase
{
	public class GuiGridWindow : GuiWindow
	{
		public override void render(GuiRenderer renderer, Rect rect)
		{
			throw new System.NotImplementedException("building");
		}
	}
}
