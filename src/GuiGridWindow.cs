/*
 * The power and water grid controls: the colony's power and water balance and storage, and its
 * oxygen generation, with a close button.
 */
using UnityEngine;

namespace Planetbase
{
	/// <summary>
	/// Nothing is stored; every figure is read from Module's colony-wide getters each time the
	/// window is drawn.
	/// </summary>
	public class GuiGridWindow : GuiWindow
	{
		public override void render(GuiRenderer renderer, Rect rect)
		{
			float margin = GuiStyles.getIconMargin();
			float iconSize = GuiStyles.getIconSize();
			Vector2 buttonSize = GuiRenderer.getMenuButtonSize(FontSize.Normal);
			GUIStyle style = renderer.getLabelStyle(FontSize.Normal, FontStyle.Normal, TextAnchor.MiddleLeft, FontType.Normal);
			Rect lineRect = new Rect(rect.x + margin, rect.y + margin, rect.width - margin * 2, iconSize);

			// The lines are rebuilt on every draw; only the power balance carries a unit, and each
			// storage line reads stored / capacity.
			string[] lines = new string[]
			{
				StringList.get("power_grid") + ": " + Module.getOverallPowerBalance() + " kW",
				StringList.get("power_storage") + ": " + Module.getOverallPowerStorage() + " / " + Module.getOverallPowerStorageCapacity(),
				StringList.get("water_grid") + ": " + Module.getOverallWaterBalance(),
				StringList.get("water_storage") + ": " + Module.getOverallWaterStorage() + " / " + Module.getOverallWaterStorageCapacity(),
				StringList.get("oxygen") + ": " + Module.getOverallOxygenGeneration()
			};
			// The icons pair with the lines by index, so both arrays must keep the same length and
			// order.
			Texture2D[] icons = new Texture2D[] { ResourceList.StaticIcons.PowerGrid, ResourceList.StaticIcons.PowerStorage, ResourceList.StaticIcons.WaterGrid, ResourceList.StaticIcons.Water, ResourceList.StaticIcons.Oxygen };
			for (int i = 0; i < lines.Length; i++)
			{
				GUI.Label(lineRect, new GUIContent(lines[i], icons[i]), style);
				// Each line is one icon high with a margin between lines, so the five lines take
				// five icon heights and four margins below the top margin.
				lineRect.y += iconSize + margin;
			}

			// Close sits in the bottom right corner, one margin in from both edges.
			Rect buttonRect = new Rect(rect.x + rect.width - buttonSize.x - margin, rect.y + rect.height - buttonSize.y - margin, buttonSize.x, buttonSize.y);
			if (renderer.renderButton(buttonRect, StringList.get("close")))
			{
				cancel();
			}
		}
	}
}
