/*
 * The game menu that Escape opens: a column of text buttons (save, exit, return), each with its
 * callback, some of them disabled.
 */
using System.Collections.Generic;
using GuiDefinitions;
using UnityEngine;

namespace Planetbase
{
	public class GuiGameMenu : GuiWindow
	{
		private List<GuiMenuItem> mItems = new List<GuiMenuItem>();

		public void addButton(string textKey, Callback callback, bool enabled)
		{
			// The key is looked up once, here, so the button's label is fixed when it is added.
			GuiMenuItem item = new GuiMenuItem(null, StringList.get(textKey), callback);
			item.setEnabled(enabled);
			mItems.Add(item);
		}

		public override void render(GuiRenderer renderer, Rect rect)
		{
			Vector2 buttonSize = GuiRenderer.getMenuButtonSize(FontSize.Large);
			float margin = GuiStyles.getIconMargin();
			// Margins fall only between buttons: three buttons 40 high with a margin of 10 give a
			// height of 140, centred in the window.
			float height = mItems.Count * (buttonSize.y + margin) - margin;
			Rect buttonRect = new Rect(rect.x + (rect.width - buttonSize.x) * 0.5f, rect.y + (rect.height - height) * 0.5f, buttonSize.x, buttonSize.y);

			foreach (GuiMenuItem item in mItems)
			{
				// A disabled item is still drawn, greyed and unclickable, and GUI.enabled is reset
				// at once so the following buttons are not affected.
				GUI.enabled = item.isEnabled();
				bool clicked = renderer.renderButton(buttonRect, item.getContent());
				GUI.enabled = true;
				if (clicked)
				{
					item.invokeCallback();
					// Only one callback runs per frame, and the buttons below the clicked one are
					// not drawn in that frame.
					break;
				}
				buttonRect.y += buttonSize.y + margin;
			}
		}
	}
}
