/*
 * The list of technologies, opened from a "tech acquired" message: every technology with its icon
 * and name, those the colony has not acquired greyed out.
 */
using UnityEngine;

namespace Planetbase
{
	public class GuiTechsWindow : GuiWindow
	{
		public override void render(GuiRenderer renderer, Rect rect)
		{
			float margin = GuiStyles.getIconMargin();
			float iconSize = GuiStyles.getIconSize();
			Vector2 buttonSize = GuiRenderer.getMenuButtonSize(FontSize.Normal);
			// The title is one and a half Normal button heights tall, which is 67.5 pixels at
			// 1080.
			float titleHeight = buttonSize.y * 1.5f;

			GUIStyle titleStyle = renderer.getLabelStyle(FontSize.VeryLarge, FontStyle.Bold, TextAnchor.MiddleCenter, FontType.Title);
			GUI.Label(new Rect(rect.x + margin, rect.y + margin, rect.width - margin * 2, titleHeight), StringList.get("techs"), titleStyle);

			GUIStyle textStyle = renderer.getLabelStyle(FontSize.Normal, FontStyle.Normal, TextAnchor.MiddleLeft, FontType.Normal);
			// Rows start below the title and step down by the icon size plus a margin, 80 pixels
			// at 1080.
			float y = rect.y + margin * 2 + titleHeight;
			foreach (Tech tech in TypeList<Tech, TechList>.get())
			{
				// Disabling GUI for a tech's label draws it greyed when the colony has not
				// acquired that tech.
				GUI.enabled = TechManager.getInstance().isAcquired(tech);
				GUI.Label(new Rect(rect.x + margin, y, rect.width - margin * 2, iconSize), new GUIContent(tech.getName(), tech.getIcon()), textStyle);
				y += iconSize + margin;
			}
			// GUI is re-enabled so the close button below always responds.
			GUI.enabled = true;

			Rect buttonRect = new Rect(rect.x + rect.width - buttonSize.x - margin, rect.y + rect.height - buttonSize.y - margin, buttonSize.x, buttonSize.y);
			if (renderer.renderButton(buttonRect, StringList.get("close")))
			{
				// cancel runs the callback set through setOnCancelCallback, which must be set
				// before the window is drawn.
				cancel();
			}
		}
	}
}
