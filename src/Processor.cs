/*
 * A processor that an engineer runs, turning ore brought to it into metal dropped beside it. Its
 * condition decays, and engineers repair it.
 */
using System.Collections.Generic;

namespace Planetbase
{
	public class Processor : ComponentType
	{
		public Processor()
		{
			mRadius = 1.5f;
			mFlags = ComponentFlags.Operator | ComponentFlags.DropProduction | ComponentFlags.CanBeDisabled | ComponentFlags.GenerateAnchor | 2097152;
			mConstructionCosts.add(ResourceTypeList.MetalInstance, 1);
			mConstructionCosts.add(ResourceTypeList.BioplasticInstance, 1);
			mPowerGeneration = -3000;
			mEmbeddedResourceCount = 2;
			mResourceConsumption = new List<ResourceType> { ResourceTypeList.OreInstance };
			mProduction = new List<ProductionItem> { new ProductionItem(ResourceTypeList.MetalInstance) };
			mResourceProductionPeriod = 30.0f;
			mOperatorSpecialization = TypeList<Specialization, SpecializationList>.find<Engineer>();
			mConditionDecayTime = 1200.0f;
			mRepairTime = 30.0f;
			mUsageAnimations = new List<CharacterAnimation> { new CharacterAnimation(CharacterAnimationType.WorkRepair, CharacterProp.Welder) };
		}
	}
}
