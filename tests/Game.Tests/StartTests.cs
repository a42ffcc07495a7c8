/*
 * Starts the game at the title, checks its buttons and order, then checks Load Game switches the
 * game state.
 */
using UnityEngine;
using Xunit;

namespace Planetbase.Tests
{
	public class StartTests
	{
		[Fact]
		public void titleOffersItsThreeButtonsAndLoadGameOpensTheSaveList()
		{
			Play.start();
			// The button labels must match in this exact order.
			Assert.Equal(new[] { "New Game", "Tutorial", "Load Game" }, Play.controls("Button"));

			Play.press("Load Game");
			Assert.IsType<GameStateLoadGame>(GameManager.getInstance().getGameState());
		}
	}
}
