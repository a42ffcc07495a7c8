/*
 * Sends an unloaded character to fetch a resource of type T when the configured indicator is at or
 * below the configured level and oxygen is not low.
 */
namespace Planetbase
{
	// Go get any resource to consume to restore a status indicator
	public class AiRuleGoGetResourceToConsume<T> : AiRule where T : ResourceType
	{
		public AiRuleGoGetResourceToConsume(CharacterIndicator indicator, IndicatorLevel levelThreshold)
		{
			mIndicator = indicator;
			mLevelThreshold = levelThreshold;
		}
		
		public override bool update(Character character)
		{
			if (!character.isLoaded() && 
				!character.isIndicatorLow(CharacterIndicator.Oxygen) && 
				character.isIndicatorLessOrEqual(mIndicator, mLevelThreshold))
			{
				// Outside, the fetch goes ahead only if an operational module found with flag 4
				// exists; without one the rule returns false.
				if (character.getLocation() == Location.Exterior)
				{
					Module module = Module.findOperational(character, 4, int.MaxValue);
					if (module == null)
					{
						return false;
					}
				}
				
				return goGetResource(character, TypeList<ResourceType, ResourceTypeList>.find<T>());
			}
			
			return false;
		}

		IndicatorLevel		mLevelThreshold;
		CharacterIndicator	mIndicator;
	}
}
