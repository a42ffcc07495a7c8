/*
 * A fight: the attacker wears the other character's health down while it stays within reach (a gun
 * shoots further and harder than bare hands), until the other falls or gets away.
 */
namespace Planetbase
{
	public class InteractionAttack : InteractionCharacters
	{
		private const float ArmedReach = 10.0f;
		private const float UnarmedReach = 2.0f;
		// Health taken each second
		private const float ArmedDamage = 0.1f;
		private const float UnarmedDamage = 0.04f;

		public override bool update(float timeStep)
		{
			if (base.update(timeStep))
			{
				return true;
			}

			Character target = (Character)mSelectable;
			bool armed = mCharacter.hasStatusFlag(1);
			if (target.isDead() || (target.getPosition() - mCharacter.getPosition()).magnitude > (armed ? ArmedReach : UnarmedReach))
			{
				return true;
			}

			mCharacter.lookAt(target.getPosition());
			target.decayIndicator(CharacterIndicator.Health, timeStep * (armed ? ArmedDamage : UnarmedDamage));
			return false;
		}

		public override string getDescription()
		{
			return base.getDescription() + StringList.get("attacking", mSelectable.getName());
		}
	}
}
