/*
 * The help browser: shows one topic, with Back to the topic it was opened from (through the help
 * callback, which opens another topic by id) and Close.
 */
using GuiDefinitions;
using UnityEngine;

namespace Planetbase
{
	/// <summary>
	/// Back does not close this window itself; it passes the previous topic's id to the help
	/// callback.
	/// </summary>
	public class GuiHelpWindow : GuiWindow
	{
		private HelpItem mItem;
		private Callback mOnHelp;
		/// <summary>
		/// This is null when the topic was not reached from another one, and then no Back button is
		/// drawn.
		/// </summary>
		private string mPreviousHelpItemId;

		public GuiHelpWindow(HelpItem item, Callback onHelp, string previousHelpItemId)
		{
			mItem = item;
			mOnHelp = onHelp;
			mPreviousHelpItemId = previousHelpItemId;
		}

		public string getHelpItemId()
		{
			return mItem.getId();
		}

		public override Rect getRect()
		{
			// The box is 70% of the screen height, 1.2 times as wide, and centred; on a screen
			// 1080 high it is 907.2 by 756.
			float height = Screen.height * 0.7f;
			float width = height * 1.2f;
			return new Rect((Screen.width - width) * 0.5f, (Screen.height - height) * 0.5f, width, height);
		}

		public override void render(GuiRenderer renderer, Rect rect)
		{
			float margin = GuiStyles.getIconMargin();
			Vector2 buttonSize = GuiRenderer.getMenuButtonSize(FontSize.Normal);
			// The title band is one and a half button heights tall.
			float titleHeight = buttonSize.y * 1.5f;

			GUIStyle titleStyle = renderer.getLabelStyle(FontSize.VeryLarge, FontStyle.Bold, TextAnchor.MiddleCenter, FontType.Title);
			GUI.Label(new Rect(rect.x + margin, rect.y + margin, rect.width - margin * 2, titleHeight), mItem.getTitle(), titleStyle);

			GUIStyle textStyle = renderer.getLabelStyle(FontSize.Normal, FontStyle.Normal, TextAnchor.UpperLeft, FontType.Normal);
			// The body fills what is left between the title band and the button row, leaving one
			// margin above the buttons and one below them.
			GUI.Label(new Rect(rect.x + margin, rect.y + margin * 2 + titleHeight, rect.width - margin * 2, rect.height - titleHeight - buttonSize.y - margin * 4), mItem.getText(), textStyle);

			Rect buttonRect = new Rect(rect.x + rect.width - buttonSize.x - margin, rect.y + rect.height - buttonSize.y - margin, buttonSize.x, buttonSize.y);
			if (renderer.renderButton(buttonRect, StringList.get("close")))
			{
				cancel();
			}

			if (mPreviousHelpItemId != null)
			{
				// Back reuses Close's row and size, moved to the left edge.
				buttonRect.x = rect.x + margin;
				if (renderer.renderButton(buttonRect, StringList.get("back")))
				{
					mOnHelp(mPreviousHelpItemId);
				}
			}
		}
	}
}
