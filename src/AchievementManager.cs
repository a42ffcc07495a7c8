/*
 * The player's achievements; only cleared when a game ends.
 */
namespace Planetbase
{
	public class AchievementManager : Singleton<AchievementManager>
	{
	}
}
