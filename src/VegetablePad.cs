/*
 * A growing pad that yields vegetables by itself while its condition holds; biologists tend it. Its
 * plants make oxygen by day and use half as much at night.
 */
using System.Collections.Generic;

namespace Planetbase
{
	public class VegetablePad : ComponentType
	{
		public VegetablePad()
		{
			mRadius = 1.0f;
			mFlags = ComponentFlags.HalfDay | ComponentFlags.CanBeDisabled;
			mConstructionCosts.add(ResourceTypeList.BioplasticInstance, 2);
			mPowerGeneration = -500;
			mWaterGeneration = -1000;
			mOxygenGeneration = 2;
			mProduction = new List<ProductionItem> { new ProductionItem(TypeList<ResourceType, ResourceTypeList>.find<Vegetables>()) };
			mResourceProductionPeriod = 120.0f;
			mOperatorSpecialization = TypeList<Specialization, SpecializationList>.find<Biologist>();
			mConditionDecayTime = 2400.0f;
		}
	}
}
