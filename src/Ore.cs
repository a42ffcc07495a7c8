/*
 * Defines the Ore resource type: mined outside and processed into metal.
 */
using UnityEngine;

namespace Planetbase
{
	public class Ore : ResourceType
	{
		public Ore()
		{
			mStatsColor = new Color32(160, 82, 45, 255);
			mModel = loadModel();
			mIcon = loadIcon();
			mValue = 5;
			mSize = LargeResourceSize;
			mMerchantCategory = MerchantCategory.Industrial;
		}
	}
}
