/*
 * Sends an empty-handed character whose status is at or below the level to the nearest component
 * that restores it (its own bed, a water dispenser, a couch), where the sleep, drink and relax
 * target rules start the use. Air is had in any breathable module: outside, low oxygen sends the
 * character in through the nearest airlock, loaded or not.
 */
namespace Planetbase
{
	public class AiRuleGoRestoreStatus : AiRule
	{
		private CharacterIndicator mIndicator;
		private IndicatorLevel mLevelThreshold;

		public AiRuleGoRestoreStatus(CharacterIndicator indicator, IndicatorLevel levelThreshold)
		{
			mIndicator = indicator;
			mLevelThreshold = levelThreshold;
		}

		public override bool update(Character character)
		{
			if (mIndicator == CharacterIndicator.Oxygen)
			{
				return character.getLocation() == Location.Exterior && character.isIndicatorLessOrEqual(mIndicator, mLevelThreshold) && goToNearestAirlock(character);
			}
			if (!character.isLoaded() && character.isIndicatorLessOrEqual(mIndicator, mLevelThreshold))
			{
				ConstructionComponent component = ConstructionComponent.findRestorer(character, mIndicator);
				return component != null && goTarget(character, component);
			}
			return false;
		}
	}
}
