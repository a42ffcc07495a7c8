/*
 * Has one character heal a human or repair a bot. The restorer is placed beside the target facing
 * it and drops anything carried, then restores the target until restore reports done. Animations
 * differ for the restorer and for a bot being repaired.
 */
using System.Collections.Generic;

namespace Planetbase
{
	public class InteractionRestore : InteractionCharacters
	{
		public InteractionRestore()
		{
		}

		protected override void postInit()
		{
			base.postInit();

			// Puts the restorer 0.75 to the target's right before turning it to face the target.
			mCharacter.setPosition( mSelectable.getPosition() + mSelectable.getTransform().right * 0.75f );
			mCharacter.lookAt( mSelectable.getPosition() );

			Resource resource = mCharacter.getLoadedResource();
			if( resource != null )
			{
				resource.detach();
				resource.setPosition( mCharacter.getPosition() + mCharacter.getTransform().right * 0.75f );
				resource.setRotation( mCharacter.getRotation() );
				resource.drop( Resource.State.Loaded );
			}
		}

		public override bool update( float timeStep )
		{
			if( base.update( timeStep ) )
			{
				return true;
			}

			Character targetCharacter = mSelectable as Character;
			// Each step passes timeStep over 50, e.g. a step of 0.5 gives 0.01.
			if( targetCharacter.restore( timeStep / 50.0f ) )
			{
				// Discard the resource if we have it
				if( mCharacter.isLoaded() )
				{
					mCharacter.destroyResource();
				}
				return true;
			}

			return false;
		}

		public override string getDescription()
		{
			// Human targets read as healing and any other target as maintaining.
			if( mSelectable is Human )
			{
				return base.getDescription() + StringList.get( "healing", mSelectable.getName() );
			}
			else
			{
				return base.getDescription() + StringList.get( "maintaining", mSelectable.getName() );
			}
		}

		public override string getPassiveDescription()
		{
			if( mSelectable is Human )
			{
				return base.getDescription() + StringList.get( "being_healed", mCharacter.getName() );
			}
			else
			{
				return StringList.get( "being_maintained", mCharacter.getName() );
			}
		}

		public override List< CharacterAnimation > getCharacterAnimations( Character character )
		{
			List<CharacterAnimation> animations = new List< CharacterAnimation >();
			// Called for both participants: the restorer gets Heal or WorkRepair by target kind, a
			// bot target gets BeingRepaired, and an empty list comes back as null.
			if( character == mCharacter )
			{
				if( mSelectable is Human )
				{
					animations.Add( new CharacterAnimation( CharacterAnimationType.Heal, character.getWorkSpeed() ) );
				}
				else if( mSelectable is Bot )
				{
					animations.Add( new CharacterAnimation( CharacterAnimationType.WorkRepair, character.getWorkSpeed() ) );
				}
			}
			if( character == mSelectable && mSelectable is Bot )
			{
				animations.Add( new CharacterAnimation( CharacterAnimationType.BeingRepaired ) );
			}
			return ( animations.Count == 0 ) ? null : animations;
		}

		public override bool isRestoreStatusInteraction()
		{
			return true;
		}
	}
}
