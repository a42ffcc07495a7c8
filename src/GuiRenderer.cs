/*
 * Immediate-mode drawing of the game's interface on top of UnityEngine.GUI: styles scaled to the
 * screen, buttons, and the panels, menus and windows of the game.
 */
using GuiDefinitions;
using UnityEngine;

namespace Planetbase
{
	/// <summary>
	/// Draws with UnityEngine.GUI calls, which work only inside Unity's OnGUI pass. Each render
	/// method draws and reports its clicks in the same call, so it must run on every pass for its
	/// controls to show and respond.
	/// </summary>
	public class GuiRenderer
	{
		/// <summary>
		/// The height is two and a half times the font size and the width is six heights. At 1080
		/// pixels high, VeryLarge (32) gives a button 480 by 80.
		/// </summary>
		public static Vector2 getMenuButtonSize(FontSize size)
		{
			float height = getFontSize(size) * 2.5f;
			return new Vector2(height * 6f, height);
		}

		/// <summary>
		/// Sizes are set for a 1080-pixel-high screen and scaled by the height alone, then rounded.
		/// At 720 pixels, Huge 48 becomes 32 and Normal 18 becomes 12. Any size not listed falls
		/// back to 18.
		/// </summary>
		public static int getFontSize(FontSize size)
		{
			float scale = Screen.height / 1080f;
			switch (size)
			{
				case FontSize.Huge:
					return Mathf.RoundToInt(48 * scale);
				case FontSize.VeryLarge:
					return Mathf.RoundToInt(32 * scale);
				case FontSize.Large:
					return Mathf.RoundToInt(24 * scale);
				default:
					return Mathf.RoundToInt(18 * scale);
			}
		}

		/// <summary>
		/// Builds a new style on each call, with word wrap and rich-text tags on. A fresh GUIStyle
		/// has no background, so buttons drawn with it show only their text or image.
		/// </summary>
		public GUIStyle getLabelStyle(FontSize size, FontStyle style, TextAnchor anchor, FontType font)
		{
			GUIStyle labelStyle = new GUIStyle();
			labelStyle.fontSize = getFontSize(size);
			labelStyle.fontStyle = style;
			labelStyle.alignment = anchor;
			labelStyle.wordWrap = true;
			labelStyle.richText = true;
			return labelStyle;
		}

		public bool renderTitleButton(Rect rect, string text, FontSize size)
		{
			return GUI.Button(rect, text, getLabelStyle(size, FontStyle.Bold, TextAnchor.MiddleCenter, FontType.Title));
		}

		public GUIStyle getTextFieldStyle(FontSize size, FontStyle style)
		{
			GUIStyle textFieldStyle = new GUIStyle();
			textFieldStyle.fontSize = getFontSize(size);
			textFieldStyle.fontStyle = style;
			textFieldStyle.alignment = TextAnchor.MiddleLeft;
			return textFieldStyle;
		}

		/// <summary>
		/// Every button overload ends here and is drawn bold and centered at Normal size.
		/// GUI.Button returns true in the pass where the button is clicked.
		/// </summary>
		public bool renderButton(Rect rect, GUIContent content)
		{
			return GUI.Button(rect, content, getLabelStyle(FontSize.Normal, FontStyle.Bold, TextAnchor.MiddleCenter, FontType.Normal));
		}

		public bool renderButton(Rect rect, string text)
		{
			GUIContent content = new GUIContent();
			content.text = text;
			return renderButton(rect, content);
		}

		public bool renderButton(Rect rect, Texture2D icon)
		{
			GUIContent content = new GUIContent();
			content.image = icon;
			return renderButton(rect, content);
		}

		/// <summary>
		/// Centers the button on center. At 1080 pixels its 480 by 80 size puts the left edge 240
		/// pixels left of center.x.
		/// </summary>
		public bool renderBackButton(Vector2 center)
		{
			Vector2 size = getMenuButtonSize(FontSize.VeryLarge);
			return renderTitleButton(new Rect(center.x - size.x * 0.5f, center.y - size.y * 0.5f, size.x, size.y), StringList.get("back"), FontSize.VeryLarge);
		}

		// A row of icon buttons; a click calls the item's callback.
		public void renderMenu(GuiMenu menu)
		{
			Rect rect = menu.getRect();
			float iconSize = GuiStyles.getIconSize();
			float margin = GuiStyles.getIconMargin();
			// Items start one margin in from the menu's corner and step right by the icon size
			// plus a margin. At 1080 that step is 64 plus 16, so the third item sits at x + 16 +
			// 160.
			Rect itemRect = new Rect(rect.x + margin, rect.y + margin, iconSize, iconSize);

			foreach (GuiMenuItem item in menu.getItems())
			{
				// A disabled item is drawn greyed and ignores clicks. Setting GUI.enabled back to
				// true keeps later controls from inheriting that state.
				GUI.enabled = item.isEnabled();
				bool clicked = renderButton(itemRect, item.getContent());
				GUI.enabled = true;
				if (clicked)
				{
					item.invokeCallback();
					// Only one callback runs per pass, and the items after the clicked one are not
					// drawn in that pass.
					break;
				}
				itemRect.x += iconSize + margin;
			}
		}

		// At the top left; a click on it calls onClick (which cycles the mini panels).
		public void renderGeneralPanel(GuiGeneralPanel panel, Callback onClick)
		{
			float iconSize = GuiStyles.getIconSize();
			// The button is five icons wide and one icon high, and the colonist count sits just
			// right of it.
			Rect rect = new Rect(0f, 0f, iconSize * 5f, iconSize);

			GUIContent content = new GUIContent();
			content.text = panel.getColonyName();
			content.tooltip = StringList.get("tooltip_panels");
			if (renderButton(rect, content))
			{
				onClick(null);
			}

			GUIStyle style = getLabelStyle(FontSize.Normal, FontStyle.Bold, TextAnchor.MiddleLeft, FontType.Normal);
			// A half-size icon goes at the button's right edge, followed by the count in a label
			// one icon wide.
			Rect iconRect = new Rect(rect.x + rect.width, rect.y, iconSize * 0.5f, iconSize * 0.5f);
			GUI.DrawTexture(iconRect, ResourceList.StaticIcons.Male);
			GUI.Label(new Rect(iconRect.x + iconRect.width, iconRect.y, iconSize, iconRect.height), panel.getColonistCount().ToString(), style);
		}

		// Below the panel's offset, at the left; a click on it calls onClick (which cycles the mini panels).
		public void renderResourcePanel(GuiResourcePanel panel, Callback onClick)
		{
			ResourceAmounts amounts = panel.getAmounts();
			float entrySize = GuiStyles.getIconSize() * 0.5f;
			// The column count is the number of amounts divided by the rows, rounded up, and at
			// least 1. For example, 7 amounts in 3 rows give (7 + 2) / 3 = 3 columns, and 0
			// amounts still give 1.
			int columnCount = Mathf.Max(1, (amounts.getCount() + panel.getRowCount() - 1) / panel.getRowCount());
			// Each entry is three half-icons wide. At 1080, 3 columns make 3 × 32 × 3 = 288 pixels
			// wide and 3 rows make 96 pixels high.
			Rect rect = new Rect(0f, panel.getOffset(), columnCount * entrySize * 3f, panel.getRowCount() * entrySize);

			GUIContent content = new GUIContent();
			content.tooltip = StringList.get("tooltip_panels");
			// The empty button is drawn first and covers the whole panel. The amounts drawn after
			// it lie on top, and a click anywhere in the panel reaches the button.
			if (renderButton(rect, content))
			{
				onClick(null);
			}

			// Passing the column count as maxPerRow fills each row left to right, which keeps the
			// entries within the panel's rows.
			renderResourceAmounts(amounts, rect.x, rect.y, columnCount);
		}

		// Each amount as its type's icon and number (the type's name is the tooltip), so many per row.
		public void renderResourceAmounts(ResourceAmounts amounts, float x, float y, int maxPerRow)
		{
			float iconSize = GuiStyles.getIconSize() * 0.5f;
			float entryWidth = iconSize * 3f;
			GUIStyle style = getLabelStyle(FontSize.Normal, FontStyle.Bold, TextAnchor.MiddleLeft, FontType.Normal);

			int index = 0;
			foreach (ResourceAmount amount in amounts)
			{
				// Entries run left to right and then wrap. With maxPerRow 3, index 4 lands in
				// column 4 % 3 = 1 and row 4 / 3 = 1.
				Rect iconRect = new Rect(x + (index % maxPerRow) * entryWidth, y + (index / maxPerRow) * iconSize, iconSize, iconSize);
				GUI.DrawTexture(iconRect, amount.getResourceType().getIcon());

				GUIContent content = new GUIContent();
				content.text = amount.getAmount().ToString();
				content.tooltip = amount.getResourceType().getName();
				// The number fills the rest of the entry after its icon, a width of two
				// half-icons.
				GUI.Label(new Rect(iconRect.x + iconSize, iconRect.y, entryWidth - iconSize, iconSize), content, style);
				++index;
			}
		}

		// One button per message at the right, sliding in and out; a click is handed to the message.
		public void renderMessageLog(MessageLog log, float screenHeight)
		{
			float iconSize = GuiStyles.getIconSize() * 0.75f;
			float margin = GuiStyles.getIconMargin();
			// The log is half the screen height wide and starts 15% of the way down. Each message
			// sits below the previous one by its height plus half a margin.
			float width = screenHeight * 0.5f;
			float y = screenHeight * 0.15f;

			foreach (Message message in log.getMessages())
			{
				// The render offset slides the button sideways. At 0 it sits one margin in from
				// the right edge. At 1 it moves by its width plus a margin, so its left edge lands
				// at Screen.width, just off screen.
				Rect rect = new Rect(Screen.width - width - margin + message.getRenderOffset() * (width + margin), y, width, iconSize);

				GUIContent content = new GUIContent();
				content.text = message.getDescription();
				content.image = message.getIcon();

				// Tints the button toward UiColorLow by the flashing amount, which Color.Lerp
				// clamps to the range 0 to 1.
				GUI.color = Color.Lerp(Color.white, GuiStyles.UiColorLow, message.getFlashing());
				bool clicked = renderButton(rect, content);
				if (message.getTargetIcon() != null)
				{
					GUI.DrawTexture(new Rect(rect.x + rect.width - iconSize, rect.y, iconSize, iconSize), message.getTargetIcon());
				}
				// The color is reset before the click is handled so the tint does not reach later
				// drawing.
				GUI.color = Color.white;

				if (clicked)
				{
					// Event.current.button is the mouse button that clicked (0 left, 1 right, 2
					// middle), so the message can respond to each one differently.
					message.onClick(Event.current.button);
					// Messages after the clicked one are not drawn in this pass.
					break;
				}
				y += iconSize + margin * 0.5f;
			}
		}

		// The selection's name and subtitle, its description, one line per description item and per
		// valid indicator, then the buttons: its help topic, its close camera, a merchant's trade window.
		public void renderInfoPanel(GuiInfoPanel panel, Callback onHelp, Callback onCloseCamera, Callback onPanel, float screenHeight)
		{
			Selectable selected = panel.getSelected();
			Rect rect = panel.getRect(screenHeight);
			float margin = GuiStyles.getIconMargin();
			float iconSize = GuiStyles.getIconSize() * 0.5f;
			GUIStyle style = getLabelStyle(FontSize.Normal, FontStyle.Normal, TextAnchor.MiddleLeft, FontType.Normal);
			// The box is drawn first so the labels and buttons sit on top of it.
			GUI.Box(rect, string.Empty);

			// The name line is one and a half half-icons high, and every later line is one
			// half-icon high. Lines stack downward by moving lineRect.y.
			Rect lineRect = new Rect(rect.x + margin, rect.y + margin, rect.width - margin * 2f, iconSize * 1.5f);
			GUI.Label(lineRect, new GUIContent(selected.getName(), selected.getIcon()), getLabelStyle(FontSize.Large, FontStyle.Bold, TextAnchor.MiddleLeft, FontType.Title));
			lineRect.y += lineRect.height;
			lineRect.height = iconSize;

			foreach (string text in new string[] { selected.getSubtitle(), selected.getDescription() })
			{
				// An empty subtitle or description takes no line.
				if (text.Length > 0)
				{
					GUI.Label(lineRect, text, style);
					lineRect.y += iconSize;
				}
			}
			foreach (DescriptionItem item in selected.getDescriptionItems())
			{
				GUI.Label(lineRect, new GUIContent(item.getText(), item.getIcon(), item.getTooltip()), style);
				lineRect.y += iconSize;
			}
			if (selected.getIndicators() != null)
			{
				foreach (Indicator indicator in selected.getIndicators())
				{
					// An indicator with a negative value is not valid yet and gets no line. A
					// valid ratio of 0.456 prints as 46%.
					if (indicator.isValidValue())
					{
						// A grid with no generation has a maximum of 0: its ratio, infinite, reads as full
						float ratio = indicator.getRatio();
						GUI.Label(lineRect, new GUIContent(indicator.getName() + ": " + Mathf.RoundToInt((float.IsInfinity(ratio) ? 1f : ratio) * 100f) + "%", indicator.getIcon()), style);
						lineRect.y += iconSize;
					}
				}
			}

			// The buttons run left to right along the bottom edge, one margin in.
			Rect buttonRect = new Rect(rect.x + margin, rect.y + rect.height - iconSize - margin, iconSize, iconSize);
			if (renderButton(buttonRect, new GUIContent(ResourceList.StaticIcons.Help, StringList.get("tooltip_help"))))
			{
				// The help callback receives the selection's help topic id.
				onHelp(selected.getHelpId());
			}
			buttonRect.x += iconSize + margin;
			if (selected.isCloseCameraAvailable() && renderButton(buttonRect, new GUIContent(ResourceList.StaticIcons.Camera, StringList.get("tooltip_close_camera"))))
			{
				onCloseCamera(selected);
			}
			MerchantShip ship = selected as MerchantShip;
			// This button appears only for a merchant ship that can trade, and the callback
			// receives a new trade window for that ship.
			if (ship != null && ship.canTrade() && renderButton(buttonRect, new GUIContent(ResourceList.StaticIcons.Trade, StringList.get("tooltip_trade"))))
			{
				onPanel(new GuiMerchantWindow(ship));
			}
		}

		public void renderToast(GuiToast toast)
		{
			// The width is 80% of the screen height, centered horizontally and placed 10% of the
			// way down. The label has no background.
			float width = Screen.height * 0.8f;
			float height = GuiStyles.getIconSize() * 2f;
			GUIStyle style = getLabelStyle(FontSize.Large, FontStyle.Bold, TextAnchor.MiddleCenter, FontType.Normal);
			GUI.Label(new Rect((Screen.width - width) * 0.5f, Screen.height * 0.1f, width, height), toast.getText(), style);
		}

		// The tooltip of the control under the mouse, beside the mouse.
		public void renderTooltip()
		{
			// GUI.tooltip holds the tooltip of the hovered control among those drawn earlier in
			// this pass, so this method must run after them.
			string tooltip = GUI.tooltip;
			if (!string.IsNullOrEmpty(tooltip))
			{
				float height = GuiStyles.getIconSize() * 0.5f;
				// Input.mousePosition counts y up from the bottom, while GUI counts down from the
				// top, hence Screen.height minus y. The label sits one height right of the cursor
				// and two heights above it, and is 30% of the screen height wide.
				Rect rect = new Rect(Input.mousePosition.x + height, Screen.height - Input.mousePosition.y - height * 2f, Screen.height * 0.3f, height);
				GUI.Label(rect, tooltip, getLabelStyle(FontSize.Normal, FontStyle.Bold, TextAnchor.MiddleLeft, FontType.Normal));
			}
		}

		// Letterbox bars at the top and bottom, amount 1 covering a tenth of the screen each.
		public void renderBlackBars(float amount, Cinematic cinematic)
		{
			// At 1080 pixels and an amount of 0.5, each bar is 54 pixels high.
			float barHeight = Screen.height * 0.1f * amount;
			// GUI.color tints the white texture black. Resetting it to white keeps the tint off
			// later drawing.
			GUI.color = Color.black;
			GUI.DrawTexture(new Rect(0f, 0f, Screen.width, barHeight), Texture2D.whiteTexture);
			GUI.DrawTexture(new Rect(0f, Screen.height - barHeight, Screen.width, barHeight), Texture2D.whiteTexture);
			GUI.color = Color.white;
		}

		public void renderFade(float fade)
		{
			// fade is the alpha of the black overlay: 0 leaves the screen untouched and 1 covers
			// it completely.
			GUI.color = new Color(0f, 0f, 0f, fade);
			GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), Texture2D.whiteTexture);
			GUI.color = Color.white;
		}

		// The window's box, a help button when there is help to open, then the window's content.
		public void renderWindow(GuiWindow window, Callback onHelp)
		{
			Rect rect = window.getRect();
			GUI.Box(rect, string.Empty);

			// A null onHelp means the window has no help, so no help button is drawn.
			if (onHelp != null)
			{
				float iconSize = GuiStyles.getIconSize() * 0.5f;
				GUIContent content = new GUIContent();
				content.image = ResourceList.StaticIcons.Help;
				content.tooltip = StringList.get("tooltip_help");
				if (renderButton(new Rect(rect.x + rect.width - iconSize, rect.y, iconSize, iconSize), content))
				{
					onHelp(null);
					// Returning here skips the window's content for this pass once help has been
					// opened.
					return;
				}
			}

			// The window lays out its content inside the same rectangle its box was drawn in.
			window.render(this, rect);
		}
	}
}
