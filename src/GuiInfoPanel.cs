/*
 * The info panel of the current selection, on the left of the screen; clicks inside it do not
 * change the selection.
 */
using UnityEngine;

namespace Planetbase
{
	public class GuiInfoPanel
	{
		private Selectable mSelected;

		public GuiInfoPanel(Selectable selected)
		{
			mSelected = selected;
		}

		public Selectable getSelected()
		{
			return mSelected;
		}

		public Rect getRect(float screenHeight)
		{
			float margin = GuiStyles.getIconMargin();
			return new Rect(margin, screenHeight * 0.3f, screenHeight * 0.4f, screenHeight * 0.55f);
		}
	}
}
