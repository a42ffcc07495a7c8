/*
 * Defines the Gun resource type: stats colour, model, icon, value 80, small size, industrial
 * merchant category and flags.
 */
using UnityEngine;

namespace Planetbase
{
	public class Gun : ResourceType
	{
		public Gun()
		{
			mStatsColor = new Color32(96, 172, 178, byte.MaxValue);
			mModel = loadModel();
			mIcon = loadIcon();
			mValue = 80;
			mSize = SmallResourceSize;
			mMerchantCategory = MerchantCategory.Industrial;
			mFlags = 69;
		}
	}
}
