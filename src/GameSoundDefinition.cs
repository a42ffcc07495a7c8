/*
 * A sound of the game world (constructions, ships, messages), as opposed to the menu sounds.
 */
namespace Planetbase
{
	public class GameSoundDefinition : SoundDefinition
	{
		public GameSoundDefinition(string path) : base("Sounds/Game/" + path)
		{
		}
	}
}
