/*
 * The title screen: a column of title buttons that lead to a new game (planet and location
 * selection), the tutorial and the list of saved games.
 */
using UnityEngine;

namespace Planetbase
{
	public class GameStateTitle : GameState
	{
		private GuiRenderer mGuiRenderer = new GuiRenderer();

		public override void onGui()
		{
			Vector2 menuButtonSize = GuiRenderer.getMenuButtonSize(FontSize.VeryLarge);
			float margin = menuButtonSize.y * 0.25f;
			Rect buttonRect = new Rect((Screen.width - menuButtonSize.x) * 0.5f, Screen.height * 0.5f, menuButtonSize.x, menuButtonSize.y);

			if (mGuiRenderer.renderTitleButton(buttonRect, StringList.get("new_game"), FontSize.VeryLarge))
			{
				GameManager.getInstance().setGameStateLocationSelection();
			}

			buttonRect.y += menuButtonSize.y + margin;
			if (mGuiRenderer.renderTitleButton(buttonRect, StringList.get("tutorial"), FontSize.VeryLarge))
			{
				GameManager.getInstance().setGameStateGameTutorial();
			}

			buttonRect.y += menuButtonSize.y + margin;
			if (mGuiRenderer.renderTitleButton(buttonRect, StringList.get("load_game"), FontSize.VeryLarge))
			{
				GameManager.getInstance().setGameStateLoadGame();
			}
		}

		public override bool isTitleState()
		{
			return true;
		}
	}
}
