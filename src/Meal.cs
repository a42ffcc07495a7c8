/*
 * Defines the Meal resource type: food eaten at a table or where it lies, restoring nutrition;
 * manufactured, so a production cap applies.
 */
using UnityEngine;

namespace Planetbase
{
	public class Meal : ResourceType
	{
		public Meal()
		{
			mStatsColor = new Color32(255, 152, 0, 255);
			mModel = loadModel();
			mIcon = loadIcon();
			mValue = 10;
			mSize = SmallResourceSize;
			mMerchantCategory = MerchantCategory.Industrial;
			mFlags = 80;
			mStatusRecovery = CharacterIndicator.Nutrition;
			mStatusRecoveryAmount = 0.5f;
			mConsumptionTime = 10.0f;
		}
	}
}
