/*
 * Base of the character and bot kinds: name, icon, trade value (bots) and the capability flags the
 * AI tests (1 mines, 2 builds, 4 restores others, 8 works with sparks, 32 fights intruders, 512 does
 * emergency food maintenance). One instance per kind lives in SpecializationList, so kinds are
 * compared by reference.
 */
using UnityEngine;

namespace Planetbase
{
	public abstract class Specialization
	{
		protected string mName;
		protected Texture2D mIcon;
		protected int mValue;
		protected int mFlags;

		protected Specialization()
		{
			mIcon = Resources.Load<Texture2D>("Icons/Specializations/" + GetType().Name);
		}

		public string getName()
		{
			return mName;
		}

		// The names are the same for every gender in the English text
		public string getName(Human.Gender gender)
		{
			return mName;
		}

		public Texture2D getIcon()
		{
			return mIcon;
		}

		public int getValue()
		{
			return mValue;
		}

		public bool hasFlag(int flag)
		{
			return (mFlags & flag) != 0;
		}
	}
}
