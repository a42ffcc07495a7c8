/*
 * Sizes, styles and the colour palette of the interface, scaled to the screen (sizes are for a
 * 1080-pixel-high screen).
 */
using UnityEngine;

namespace Planetbase
{
	public class GuiStyles : Singleton<GuiStyles>
	{
		public static readonly Color UiColorLow = new Color(0.45f, 0.7f, 0.75f);
		public static readonly Color UiColorExtremelyLow = new Color(0.2f, 0.3f, 0.35f);
		public const string UiColorLowHex = "#73B3BF";
		public const string UiColorVeryLowHex = "#4D7880";

		public static int getIconSize()
		{
			return Mathf.RoundToInt(64f * Screen.height / 1080f);
		}

		public static float getIconMargin()
		{
			return getIconSize() * 0.25f;
		}

		public static float getIconSizeMedium()
		{
			return getIconSize() * 0.75f;
		}

		// A left-aligned multi-line button, its text padded by padding pixels (1080p).
		public GUIStyle getExtraButtonStyle(FontSize size, float padding)
		{
			int scaledPadding = Mathf.RoundToInt(padding * Screen.height / 1080f);
			GUIStyle style = new GUIStyle();
			style.fontSize = GuiRenderer.getFontSize(size);
			style.alignment = TextAnchor.MiddleLeft;
			style.wordWrap = true;
			style.richText = true;
			style.padding = new RectOffset(scaledPadding, scaledPadding, scaledPadding, scaledPadding);
			return style;
		}
	}
}
