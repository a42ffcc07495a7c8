/*
 * Holds one animation request (its type, up to two props and a playback speed) for the code that
 * plays it to read back through the getters.
 */
using System;

namespace Planetbase
{
	public class CharacterAnimation
	{
		public enum PlayMode
		{
			Immediate = 0,
			CrossFade = 1
		}

		private CharacterAnimationType mAnimationType;
		private CharacterProp[] mProps;
		private float mSpeed = 1.0f;

		public CharacterAnimation( CharacterAnimationType animationType, float speed = 1.0f )
		{
			init( animationType, speed );
		}

		/// <summary>
		/// Count marks an absent prop: two Count props leave mProps null, and a Count prop2 alone
		/// gives a one-prop array. This constructor never sets speed, so it keeps the field default
		/// of 1.0.
		/// </summary>
		public CharacterAnimation( CharacterAnimationType animationType, CharacterProp prop1, CharacterProp prop2 = CharacterProp.Count )
		{
			mAnimationType = animationType;
			if( prop2 != CharacterProp.Count )
			{
				mProps = new CharacterProp[ 2 ];
				mProps[ 0 ] = prop1;
				mProps[ 1 ] = prop2;
			}
			else if( prop1 != CharacterProp.Count )
			{
				mProps = new CharacterProp[ 1 ];
				mProps[ 0 ] = prop1;
			}
		}

		private void init( CharacterAnimationType animationType, float speed = 1.0f )
		{
			mAnimationType = animationType;
			mSpeed = speed;
		}

		public CharacterProp[] getProps()
		{
			return mProps;
		}

		public float getSpeed()
		{
			return mSpeed;
		}

		public void setSpeed( float speed )
		{
			mSpeed = speed;
		}

		public CharacterAnimationType getAnimationType()
		{
			return mAnimationType;
		}
	}
}
