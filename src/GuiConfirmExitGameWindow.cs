/*
 * Asks whether to leave the game for the title screen: Yes calls the exit callback.
 */
using GuiDefinitions;

namespace Planetbase
{
	public class GuiConfirmExitGameWindow : GuiConfirmWindow
	{
		public GuiConfirmExitGameWindow(Callback onExit) : base(StringList.get("confirm_exit_game"), onExit)
		{
		}
	}
}
