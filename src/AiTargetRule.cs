/*
 * Base for target rules; update returns true once the rule has acted on the character.
 */
namespace Planetbase
{
	public abstract class AiTargetRule
	{
		protected AiTargetRule()
		{
		}

		public abstract bool update( Character character );
	}
}
