/*
 * Defines the Spares resource type: parts used in repairs; manufactured.
 */
using UnityEngine;

namespace Planetbase
{
	public class Spares : ResourceType
	{
		public Spares()
		{
			mStatsColor = new Color32(158, 158, 158, 255);
			mModel = loadModel();
			mIcon = loadIcon();
			mValue = 20;
			mSize = SmallResourceSize;
			mMerchantCategory = MerchantCategory.Industrial;
			mFlags = 64;
		}
	}
}
