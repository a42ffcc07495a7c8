/*
 * A patient waits at a healing component until healthy again: health full and no condition left.
 * The healing itself comes from a medic (InteractionRestore).
 */
namespace Planetbase
{
	public class InteractionWaitForHealing : InteractionComponent
	{
		public InteractionWaitForHealing()
		{
		}

		public override bool update(float timeStep)
		{
			if (base.update(timeStep))
			{
				return true;
			}
			return mCharacter.isStatusMaxedOut(CharacterIndicator.Health) && mCharacter.getCondition() == null;
		}

		public override bool isRestoreStatusInteraction()
		{
			return true;
		}
	}
}
