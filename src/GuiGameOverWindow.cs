/*
 * Tells the player that every colonist is dead; its button closes it.
 */
using GuiDefinitions;
using UnityEngine;

namespace Planetbase
{
	/// <summary>
	/// This window has no cancel of its own; the close callback, called with null, is its only way
	/// out.
	/// </summary>
	public class GuiGameOverWindow : GuiWindow
	{
		private Callback mOnClose;

		public GuiGameOverWindow(Callback onClose)
		{
			mOnClose = onClose;
		}

		public override void render(GuiRenderer renderer, Rect rect)
		{
			float margin = GuiStyles.getIconMargin();
			Vector2 buttonSize = GuiRenderer.getMenuButtonSize(FontSize.Normal);

			GUIStyle textStyle = renderer.getLabelStyle(FontSize.Huge, FontStyle.Bold, TextAnchor.MiddleCenter, FontType.Title);
			// The message fills the top 60% of the window in the title font.
			GUI.Label(new Rect(rect.x + margin, rect.y + margin, rect.width - margin * 2, rect.height * 0.6f), StringList.get("game_over"), textStyle);

			// The OK button is centred horizontally and sits one margin above the bottom.
			if (renderer.renderButton(new Rect(rect.x + (rect.width - buttonSize.x) * 0.5f, rect.y + rect.height - buttonSize.y - margin, buttonSize.x, buttonSize.y), StringList.get("ok")))
			{
				mOnClose(null);
			}
		}
	}
}
