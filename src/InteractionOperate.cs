/*
 * Keeps a character at a component while its building is survivable, the component is operational
 * and can produce, and the character stays fit, up to a time cap of 65. Animations are the
 * component type's usage animations.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
	public class InteractionOperate : InteractionComponent
	{
		public InteractionOperate()
		{
		}

		public override bool update( float timeStep )
		{
			if( base.update( timeStep ) )
			{
				return true;
			}

			// Maximum occupy time.
			if( mTime > 65.0f )
			{
				return true;
			}

			ConstructionComponent component = getComponent();
			if( component.getParentConstruction().isSurvivable( mCharacter ) && component.isOperational() && component.canProduce() && mCharacter.isFitForWork() )
			{
				return false;
			}

			return true;
		}

		public override List< CharacterAnimation > getCharacterAnimations( Character character )
		{
			List< CharacterAnimation > usageAnimations = getComponent().getComponentType().getUsageAnimations();
			for( int animationIndex = 0; animationIndex < usageAnimations.Count; ++animationIndex )
			{
				// Speed follows the character's work speed, so a faster worker animates faster.
				usageAnimations[ animationIndex ].setSpeed( character.getWorkSpeed() );
			}
			return usageAnimations;
		}

		public override string getDescription()
		{
			return base.getDescription() + StringList.get( "operating", mSelectable.getName() );
		}

		public override string getPassiveDescription()
		{
			return StringList.get( "being_operated", mCharacter.getName() );
		}
	}
}
