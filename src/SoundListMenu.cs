/*
 * The sounds of the menus and buttons.
 */
namespace Planetbase
{
	public class SoundListMenu : Singleton<SoundListMenu>
	{
		public SoundDefinition ButtonClick = new SoundDefinition("Sounds/Menu/ButtonClick");
		public SoundDefinition ButtonClickMenuSwitch = new SoundDefinition("Sounds/Menu/ButtonClickMenuSwitch");
	}
}
