/*
 * The ordered AI rules of each kind of character. While idle, a character tries its go-rules in
 * order and stops at the first that acts; on reaching its target it tries its target rules the same
 * way (and goes idle when none acts). Housekeeping (releasing the weapon) comes first, emergencies
 * before needs, needs before work, high priority work before the rest, and getting out of the way
 * last.
 */
namespace Planetbase
{
	public class AiRuleSet
	{
		public static readonly AiRuleSet ColonistRules = new AiRuleSet(
			new AiRule[]
			{
				new AiRuleGoRestoreStatus(CharacterIndicator.Oxygen, IndicatorLevel.Low),
				new AiRuleReleaseWeapon(),
				new AiRuleFleeIntruder(),
				new AiRuleGoGetWeapon(),
				new AiRuleGoAttackIntruder(),
				new AiRuleGoConsumeResource(),
				new AiRuleGoGetResourceToConsume<Meal>(CharacterIndicator.Nutrition, IndicatorLevel.Low),
				new AiRuleGoGetHealing(),
				new AiRuleGoRestoreStatus(CharacterIndicator.Hydration, IndicatorLevel.Low),
				new AiRuleGoRestoreStatus(CharacterIndicator.Sleep, IndicatorLevel.Low),
				new AiRuleGoRestoreStatus(CharacterIndicator.Morale, IndicatorLevel.Low),
				new AiRuleGoDeliverConstructionMaterials(),
				new AiRuleGoFillTransformers(),
				new AiRuleGoTradeLoadedResources(),
				new AiRuleGoRestore(),
				new AiRuleGoStoreLoadedResources(),
				new AiRuleGoGetResourceToRestore(),
				new AiRuleGoEmergencyFoodMaintenance(),
				new AiRuleGoRepair(),
				new AiRuleGoOperate(AiRule.Priority.HighPriorityOnly),
				new AiRuleGoMine(AiRule.Priority.HighPriorityOnly),
				new AiRuleGoBuild(),
				new AiRuleGoGetConstructionMaterials(),
				new AiRuleGoLoadResourcesForTransformers(),
				new AiRuleGoOperate(AiRule.Priority.Normal),
				new AiRuleGoMine(AiRule.Priority.EmptyOnly),
				new AiRuleGoMine(AiRule.Priority.Normal),
				new AiRuleGoLoadResourcesToTrade(),
				new AiRuleGoLoadResourcesToStore(),
				new AiRuleGetOutOfTheWay()
			},
			new AiTargetRule[]
			{
				new AiRuleAttack(),
				new AiRuleDropConstructionMaterials(),
				new AiRuleEmbedResource(),
				new AiRuleConsumeResource(),
				new AiRuleStoreResource(),
				new AiRuleTradeResource(),
				new AiRuleLoadResource(),
				new AiRuleBuild(),
				new AiRuleRepair(),
				new AiRuleRestore(),
				new AiRuleGetHealing(),
				new AiRuleDrink(),
				new AiRuleSleep(),
				new AiRuleRelax(),
				new AiRuleOperate(),
				new AiRuleMine()
			});

		public static readonly AiRuleSet BotRules = new AiRuleSet(
			new AiRule[]
			{
				new AiRuleGoSelfRepair(),
				new AiRuleGoDeliverConstructionMaterials(),
				new AiRuleGoFillTransformers(),
				new AiRuleGoTradeLoadedResources(),
				new AiRuleGoStoreLoadedResources(),
				new AiRuleGoRepair(),
				new AiRuleGoBuild(),
				new AiRuleGoGetConstructionMaterials(),
				new AiRuleGoLoadResourcesForTransformers(),
				new AiRuleGoLoadResourcesToTrade(),
				new AiRuleGoLoadResourcesToStore(),
				new AiRuleGetOutOfTheWay()
			},
			new AiTargetRule[]
			{
				new AiRuleSelfRestore(),
				new AiRuleDropConstructionMaterials(),
				new AiRuleEmbedResource(),
				new AiRuleStoreResource(),
				new AiRuleTradeResource(),
				new AiRuleLoadResource(),
				new AiRuleBuild(),
				new AiRuleRepair()
			});

		// Visitors use the colony, then go back to their ship
		public static readonly AiRuleSet VisitorRules = new AiRuleSet(
			new AiRule[]
			{
				new AiRuleGoConsumeResource(),
				new AiRuleGoGetResourceToConsume<Meal>(CharacterIndicator.Nutrition, IndicatorLevel.Low),
				new AiRuleGoGetHealing(),
				new AiRuleGoRestoreStatus(CharacterIndicator.Hydration, IndicatorLevel.Low),
				new AiRuleGoRestoreStatus(CharacterIndicator.Morale, IndicatorLevel.Low),
				new AiRuleGoBackToShip(),
				new AiRuleGetOutOfTheWay()
			},
			new AiTargetRule[]
			{
				new AiRuleBoardShip(),
				new AiRuleConsumeResource(),
				new AiRuleLoadResource(),
				new AiRuleGetHealing(),
				new AiRuleDrink(),
				new AiRuleSleep(),
				new AiRuleRelax()
			});

		// Armed intruders attack colonists
		public static readonly AiRuleSet IntruderRules = new AiRuleSet(
			new AiRule[]
			{
				new AiRuleGoAttackColonist(),
				new AiRuleGoBackToShip()
			},
			new AiTargetRule[] { new AiRuleAttack(), new AiRuleBoardShip() });

		private AiRule[] mRules;
		private AiTargetRule[] mTargetRules;

		private AiRuleSet(AiRule[] rules, AiTargetRule[] targetRules)
		{
			mRules = rules;
			mTargetRules = targetRules;
		}

		// Tries the go-rules in order; true when one acted
		public bool update(Character character)
		{
			foreach (AiRule rule in mRules)
			{
				if (rule.update(character))
				{
					return true;
				}
			}
			return false;
		}

		// Tries the target rules in order on arrival; true when one acted
		public bool updateTarget(Character character)
		{
			foreach (AiTargetRule rule in mTargetRules)
			{
				if (rule.update(character))
				{
					return true;
				}
			}
			return false;
		}
	}
}
