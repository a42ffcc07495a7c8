/*
 * A cooker that a biologist runs and maintains, turning vegetables brought to it into salads dropped
 * beside it.
 */
using System.Collections.Generic;

namespace Planetbase
{
	public class MealMaker : ComponentType
	{
		public MealMaker()
		{
			mRadius = 1.0f;
			mFlags = ComponentFlags.Operator | ComponentFlags.DropProduction | ComponentFlags.CanBeDisabled | ComponentFlags.GenerateAnchor | 256 | 65536;
			mConstructionCosts.add(ResourceTypeList.MetalInstance, 2);
			// Negative generation figures are draws on the grids, 2000 power and 500 water,
			// against MedicinalPad's 500 and 1000.
			mPowerGeneration = -2000;
			mWaterGeneration = -500;
			mEmbeddedResourceCount = 2;
			// Vegetables are the only input listed; mProduction and mRecipes each hold one entry,
			// a Meal made as the Salad subtype.
			mResourceConsumption = new List<ResourceType> { TypeList<ResourceType, ResourceTypeList>.find<Vegetables>() };
			mProduction = new List<ProductionItem> { new ProductionItem(ResourceTypeList.MealInstance) };
			mRecipes = new List<Recipe> { new Recipe(ResourceSubtype.Salad, ResourceSubtype.Generic) };
			// A 20-second period produces nine times as often as MedicinalPad's 180.
			mResourceProductionPeriod = 20.0f;
			mOperatorSpecialization = TypeList<Specialization, SpecializationList>.find<Biologist>();
			mConditionDecayTime = 2400.0f;
			mUsageAnimations = new List<CharacterAnimation> { new CharacterAnimation(CharacterAnimationType.WorkRepair) };
		}
	}
}
