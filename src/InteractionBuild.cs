/*
 * Drives a builder to a point on the buildable and works it. Each update either walks and turns
 * the character toward the build target, or, once it is close and facing outward, snaps it in
 * place and advances construction by work speed. Sparks, the welding animation and a sound loop
 * switch on when building starts and off when walking resumes, and completion posts a log message.
 * mState remembers the last phase so each switch happens once per change.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
	public class InteractionBuild : InteractionBuildable
	{
		protected enum State
		{
			/// <summary>
			/// Invalid is the starting value, so the first update always triggers one phase switch.
			/// </summary>
			Invalid,
			Building,
			Walking
		};

		/// <summary>
		/// Building needs the character within 0.25 of the target and facing within 5 degrees of
		/// the outward direction.
		/// </summary>
		private const float BuildDistance = 0.25f;
		/// <summary>
		/// Each step moves at most this times timeStep and never past the target.
		/// </summary>
		private const float MoveSpeed = 4.0f;
		private const float BuildCosAngle = 0.9961946f; // cos(5 deg)
		protected State mState;
		protected ParticleSystemData mSparks;
		protected int mSoundId = -1;

		public InteractionBuild()
		{
		}

		protected override void postInit()
		{
			base.postInit();

			( mSelectable as Buildable ).startBuilding();

			mSparks = Singleton< ParticleManager >.getInstance().create( ResourceList.getInstance().Particles.Sparks );
			Transform anchorPoint = mCharacter.getAnchorPoint();
			Transform particlePoint = mCharacter.getParticlePoint();
			GameObject sparksParticle = mSparks.getGameObject();
			if( particlePoint != null )
			{
				sparksParticle.transform.SetParent( particlePoint, false );
			}
			else if( anchorPoint != null )
			{
				sparksParticle.transform.localPosition = Vector3.forward * 0.75f;
				sparksParticle.transform.SetParent( anchorPoint, false );
			}
			else
			{
				Debug.LogWarning( "Character doesn't have anchor point for sparks: " + mCharacter.getName() );
				sparksParticle.transform.SetParent( mCharacter.getTransform(), false );
				sparksParticle.transform.localPosition = Vector3.forward * 0.5f + Vector3.up;
			}
			// Sparks exist for the whole interaction but only emit while building.
			mSparks.setEmissionEnabled( false );
		}

		public override void destroy()
		{
			mSelectable.stopSound( ref mSoundId );
			base.destroy();
			if( mSparks != null )
			{
				Singleton< ParticleManager >.getInstance().stop( mSparks );
				mSparks = null;
			}
		}

		public override bool update( float timeStep )
		{
			Buildable buildable = mSelectable as Buildable;
			// A destroyed buildable ends the interaction before any movement.
			if( buildable.isDestroyed() )
			{
				return true;
			}

			Vector3 outwardDirection;
			// Get target with z offset
			Vector3 buildTarget = buildable.getBuildTarget( mCharacter.getPosition(), out outwardDirection );

			float distance = ( mCharacter.getPosition() - buildTarget ).magnitude;
			float buildAngle = Vector3.Dot( mCharacter.getDirection(), outwardDirection );
			if( distance < BuildDistance && buildAngle > BuildCosAngle )
			{
				// Within build distance and roughly facing the construction point.
				mCharacter.setPosition( buildTarget );
				// updateBuild returns true on completion; the message is condensed under
				// components or structures by buildable kind.
				if( buildable.updateBuild( timeStep * mCharacter.getWorkSpeed() ) )
				{
					Message message = new Message( StringList.get( "message_structure_completed", buildable.getName() ), ResourceList.StaticIcons.Build, buildable );
					if( buildable is ConstructionComponent )
					{
						message.setCondensedMessage( Message.ComponentsBuilt );
					}
					else
					{
						message.setCondensedMessage( Message.StructuresBuilt );
					}
					Singleton< MessageLog >.getInstance().addMessage( message );
					return true;
				}

				// The welder animation, sparks and sound start only on the switch into Building,
				// not on every update.
				if( mState != State.Building )
				{
					mSoundId = mSelectable.playSoundLoop( SoundList.getInstance().ConstructionProcess );
					mSparks.setEmissionEnabled( true );
					mCharacter.playAnimation( new CharacterAnimation( CharacterAnimationType.Build, CharacterProp.Count, CharacterProp.Welder ), WrapMode.Loop, CharacterAnimation.PlayMode.CrossFade );
				}
				mState = State.Building;
			}
			else
			{
				// Beyond 0.25 the character first turns, at up to one full turn per unit time, and
				// then walks. When close but misaligned it only turns toward the outward
				// direction.
				if( distance > BuildDistance )
				{
					// Rotating towards target
					Vector3 dirToTarget = ( buildTarget - mCharacter.getPosition() ).normalized;
					if( Vector3.Dot( mCharacter.getDirection(), dirToTarget ) < 0.9998476f )
					{
						// If we're more than 1 degree off target.
						mCharacter.setDirection( Vector3.RotateTowards( mCharacter.getDirection(), dirToTarget, timeStep * ( 2.0f * Mathf.PI ), 1.0f ) );
					}
					else
					{
						// Rotate to directly face target.
						mCharacter.setDirection( dirToTarget );

						// Walking towards target
						float walkDistance = Mathf.Min( distance, MoveSpeed * timeStep );
						// E.g. at a distance of 1 with a step of 0.1 it moves 0.4, while a
						// distance of 0.3 moves only 0.3.
						mCharacter.setPosition( mCharacter.getPosition() + mCharacter.getDirection() * walkDistance );
					}
				}
				else if( buildAngle < BuildCosAngle )
				{
					// Rotating towards build direction
					mCharacter.setDirection( Vector3.RotateTowards( mCharacter.getDirection(), outwardDirection, timeStep * ( 2.0f * Mathf.PI ), 1.0f ) );
				}

				if( mState != State.Walking )
				{
					mSparks.setEmissionEnabled( false );
					mCharacter.playAnimation( new CharacterAnimation( CharacterAnimationType.Walk, 1.0f ), WrapMode.Loop, CharacterAnimation.PlayMode.CrossFade );
					// Stops the loop started when building began, if one is playing.
					if( mSoundId != -1 )
					{
						Singleton< AudioPlayer >.getInstance().stopSound( mSoundId );
						mSoundId = -1;
					}
				}
				mState = State.Walking;
			}



			return false;
		}

		public override string getDescription()
		{
			return base.getDescription() + StringList.get( "building", mSelectable.getName() );
		}

		public override List< CharacterAnimation > getCharacterAnimations( Character character )
		{
			// Null because this interaction plays its own animations in update.
			return null;
		}
	}
}
