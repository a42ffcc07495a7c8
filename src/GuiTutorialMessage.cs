/*
 * A tutorial message box: the stage's icon, title and text, and a button that moves the tutorial
 * on.
 */
using GuiDefinitions;
using UnityEngine;

namespace Planetbase
{
	public class GuiTutorialMessage : GuiWindow
	{
		private string mTitle;
		private string mMessage;
		private Texture2D mIcon;
		/// <summary>
		/// This callback is called with null when OK is clicked.
		/// </summary>
		private Callback mOnClicked;

		public GuiTutorialMessage(string title, string message, Texture2D icon, Callback onClicked)
		{
			mTitle = title;
			mMessage = message;
			mIcon = icon;
			mOnClicked = onClicked;
		}

		public override void render(GuiRenderer renderer, Rect rect)
		{
			float margin = GuiStyles.getIconMargin();
			float iconSize = GuiStyles.getIconSize();
			Vector2 buttonSize = GuiRenderer.getMenuButtonSize(FontSize.Normal);

			// Without an icon its space stays empty, because the title is placed after it either
			// way.
			if (mIcon != null)
			{
				GUI.DrawTexture(new Rect(rect.x + margin, rect.y + margin, iconSize, iconSize), mIcon);
			}

			GUIStyle titleStyle = renderer.getLabelStyle(FontSize.VeryLarge, FontStyle.Bold, TextAnchor.MiddleLeft, FontType.Title);
			// The title starts one icon and two margins in, to the right of the icon.
			GUI.Label(new Rect(rect.x + iconSize + margin * 2, rect.y + margin, rect.width - iconSize - margin * 3, iconSize), mTitle, titleStyle);

			GUIStyle textStyle = renderer.getLabelStyle(FontSize.Normal, FontStyle.Normal, TextAnchor.UpperLeft, FontType.Normal);
			// The text fills the space between the icon row and the button. Its height is the
			// rectangle's height less one icon, one button and four margins.
			GUI.Label(new Rect(rect.x + margin, rect.y + iconSize + margin * 2, rect.width - margin * 2, rect.height - iconSize - buttonSize.y - margin * 4), mMessage, textStyle);

			// The OK button is centered at the bottom, one margin up.
			if (renderer.renderButton(new Rect(rect.x + (rect.width - buttonSize.x) * 0.5f, rect.y + rect.height - buttonSize.y - margin, buttonSize.x, buttonSize.y), StringList.get("ok")))
			{
				// The window does not close itself, so what happens next is left to the callback.
				mOnClicked(null);
			}
		}
	}
}
