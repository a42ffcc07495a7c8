/*
 * Keeps a character working at a construction until it stops operating or the character is unfit.
 * Work also ends when a time cap passes, or a shorter cap during a solar flare or sandstorm.
 * Humans at mining sites may suffer accidents meanwhile.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Planetbase
{
	public class InteractionWork : InteractionConstruction
	{
		/// <summary>
		/// Time gathered toward the next accident roll, reset to zero at each roll.
		/// </summary>
		private float mRollDiceTime = 0.0f;

		public InteractionWork()
		{
		}

		public override bool update( float timeStep )
		{
			Construction construction = mSelectable as Construction;
			if( base.update( timeStep ) )
			{
				return true;
			}

			// Immediate timeout when a storm approaching causes the faster timeout period
			if( ( Singleton< SolarFlareManager >.getInstance().isSolarFlareInprogress() || Singleton< SandstormManager >.getInstance().isSandstormInprogress() ) && mTime > 16.25f )
			{
				return true;
			}

			// Maximum occupy time.
			if( mTime > 65.0f )
			{
				return true;
			}

			// Wait for NewGame init (roll a dice after 30 minutes)
			if( construction.hasFlag( Construction.Flag.Mining ) && Singleton< Colony >.getInstance().getGameTime() > 1800.0 )
			{
				Human human = mCharacter as Human;
				if( human != null )
				{
					// Only humans accumulate this time, so other characters never have accidents.
					mRollDiceTime += timeStep;

					// Chance of mining accident, health to drop and condition to be given
					if( mRollDiceTime > 30.0f )
					{
						mRollDiceTime = 0.0f;

						// 1 chance in 40
						if( Random.Range ( 0, 40 ) == 0 )
						{
							onMiningAccident( human );
						}
					}
				}
			}
			
			// Continue working if still operational.
			if( construction.isOperational() && mCharacter.isFitForWork() )
			{
				return false;
			}

			return true;
		}

		// Mining accident, decay health and give condition
		private void onMiningAccident( Human human )
		{
			// The health decay is random, between 0.3 and 0.6.
			mCharacter.decayIndicator( CharacterIndicator.Health, Random.Range( 0.3f, 0.6f ) );
			human.setCondition( TypeList< ConditionType, ConditionTypeList >.find< ConditionTraumaInjuries >() );
		}
			
		public override List< CharacterAnimation > getCharacterAnimations( Character character )
		{
			// Every worker gets the plain Build animation, whatever the character.
			List< CharacterAnimation > animations = new List< CharacterAnimation >();
			animations.Add( new CharacterAnimation( CharacterAnimationType.Build ) );
			return animations;
		}
	}
}
