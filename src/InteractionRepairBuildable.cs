/*
 * Runs a repair on a buildable. On start, sparks are attached to spark-using characters and any
 * carried resource is dropped beside them. Each update advances the repair, scaled by work speed,
 * and destroy clears the sparks, the sound loop and any carried resource. The repair ends on
 * completion, on a time cap, when the character becomes unfit, or when an exterior site stops
 * being survivable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
	public class InteractionRepairBuildable : InteractionBuildable
	{
		/// <summary>
		/// Set only for characters with UsesSparks and null otherwise, which destroy checks.
		/// </summary>
		protected ParticleSystemData mSparks;
		/// <summary>
		/// -1 means no loop is playing; spark users start the loop on the first update after the
		/// base update passes.
		/// </summary>
		protected int mSoundId = -1;

		public InteractionRepairBuildable()
		{
		}

		protected override void postInit()
		{
			base.postInit();

			if( mCharacter != null && mCharacter.hasFlag( Character.Flag.UsesSparks ) )
			{
				mSparks = Singleton< ParticleManager >.getInstance().create( ResourceList.getInstance().Particles.Sparks );
				GameObject sparksParticle = mSparks.getGameObject();
				sparksParticle.transform.SetParent( mCharacter.getTransform(), false );
				Transform anchorPoint = mCharacter.getAnchorPoint();
				Transform particlePoint = mCharacter.getParticlePoint();
				// Parent preference is the particle point, then the anchor point with a 0.75
				// forward offset, then the character root set above with a fallback offset and a
				// warning.
				if( particlePoint != null )
				{
					sparksParticle.transform.SetParent( particlePoint, false );
				}
				else if( anchorPoint != null )
				{
					sparksParticle.transform.SetParent( anchorPoint, false );
					sparksParticle.transform.localPosition = Vector3.forward * 0.75f;
				}
				else
				{
					Debug.LogWarning( "Character doesn't have anchor point for sparks: " + mCharacter.getName() );
					sparksParticle.transform.localPosition = Vector3.forward * 0.5f + Vector3.up;
				}
			}

			Resource resource = mCharacter.getLoadedResource();
			if( resource != null )
			{
				resource.detach();
				resource.setPosition( mCharacter.getPosition() + mCharacter.getTransform().right * 0.75f );
				resource.setRotation( mCharacter.getRotation() );
				// The resource is set 0.75 to the character's right and dropped as Loaded, a state
				// the load rule accepts for pickup.
				resource.drop( Resource.State.Loaded );
			}
		}

		public override bool update( float timeStep )
		{
			Buildable buildable = mSelectable as Buildable;

			if( base.update( timeStep ) )
			{
				return true;
			}

			if( mCharacter.hasFlag( Character.Flag.UsesSparks ) && mSoundId == -1 )
			{
				mSoundId = mSelectable.playSoundLoop( SoundList.getInstance().ConstructionRepair );
			}

			if( mTime > 65.0f )
			{
				return true;
			}

			if( ! mCharacter.isFitForCriticalWork() )
			{
				return true;
			}

			// A character fit for critical work but not for ordinary work may keep repairing until
			// the interaction time passes 19.5.
			if( ! mCharacter.isFitForWork() && mTime > 19.5f )
			{
				return true;
			}

			if( buildable.getBuildLocation() == Location.Exterior && ! buildable.isSurvivable( mCharacter ) )
			{
				return true;
			}

			// repair gets the fraction done this step, e.g. a step of 1, work speed 2 and repair
			// time 40 add 0.05.
			if( buildable.repair( timeStep * mCharacter.getWorkSpeed() / buildable.getRepairTime() ) )
			{
				return true;
			}

			return false;
		}

		public override Transform getAnchorPoint()
		{
			// Only component targets supply an anchor point; other buildables give null.
			ConstructionComponent component = mSelectable as ConstructionComponent;
			if( component != null )
			{
				return component.getAnchorPoint();
			}

			return null;
		}

		public override void destroy()
		{
			base.destroy();
			mCharacter.destroyResource();
			if( mSparks != null )
			{
				Singleton< ParticleManager >.getInstance().stop( mSparks );
				mSparks = null;
			}
			mSelectable.stopSound( ref mSoundId );
		}

		public override string getDescription()
		{
			return base.getDescription() + StringList.get( "maintaining", mSelectable.getName() );
		}

		public override string getPassiveDescription()
		{
			return StringList.get( "being_maintained", mCharacter.getName() );
		}

		public override List< CharacterAnimation > getCharacterAnimations( Character character )
		{
			List< CharacterAnimation > animations = null;
			ConstructionComponent component = mSelectable as ConstructionComponent;
			// Components specify their own animation details.
			if( component != null )
			{
				animations = component.getUsageAnimations();
			}
			// If no animations were specified, create a default one of the correct type.
			else
			{
				animations = new List< CharacterAnimation >();
				animations.Add( new CharacterAnimation( CharacterAnimationType.Build, CharacterProp.Count, CharacterProp.Welder ) );
			}

			return animations;
		}
	}
}
