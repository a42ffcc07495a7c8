/*
 * Defines the MedicalSupplies resource type: what medics heal with, made from medicinal plants;
 * manufactured.
 */
using UnityEngine;

namespace Planetbase
{
	public class MedicalSupplies : ResourceType
	{
		public MedicalSupplies()
		{
			mStatsColor = new Color32(244, 67, 54, 255);
			mModel = loadModel();
			mIcon = loadIcon();
			mValue = 25;
			mSize = SmallResourceSize;
			mMerchantCategory = MerchantCategory.Industrial;
			mFlags = 64;
		}
	}
}
