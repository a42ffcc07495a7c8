/*
 * Base of the technologies a colony can acquire (bought from merchants): data set by each tech's
 * constructor. The icon is found by the tech's class name; the display name is the string keyed by
 * it.
 */
using UnityEngine;

namespace Planetbase
{
	public abstract class Tech
	{
		protected Texture2D mIcon;
		protected int mValue;
		protected MerchantCategory mMerchantCategory;

		protected Tech()
		{
			mIcon = ResourceList.loadTexture("Textures/Icons/Techs/" + GetType().Name);
		}

		public Texture2D getIcon()
		{
			return mIcon;
		}

		public string getName()
		{
			return StringList.get(GetType().Name);
		}

		public int getValue()
		{
			return mValue;
		}

		public MerchantCategory getMerchantCategory()
		{
			return mMerchantCategory;
		}
	}
}
