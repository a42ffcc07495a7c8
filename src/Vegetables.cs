/*
 * Defines the Vegetables resource type: grown on vegetable pads and cooked into meals.
 */
using UnityEngine;

namespace Planetbase
{
	public class Vegetables : ResourceType
	{
		public Vegetables()
		{
			mStatsColor = new Color32(76, 175, 80, 255);
			mModel = loadModel();
			mIcon = loadIcon();
			mValue = 5;
			mSize = SmallResourceSize;
			mMerchantCategory = MerchantCategory.Industrial;
		}
	}
}
