/*
 * The tutorial: build an airlock and speed the game up while it is built, then build an oxygen
 * generator. The spots are beside the colony ship, on its left, away from the crew and cargo it
 * unloads in front and on its right.
 */
using UnityEngine;

namespace Planetbase
{
	public class TutorialBasics : Tutorial
	{
		public TutorialBasics()
		{
			ColonyShip colonyShip = Ship.getFirstOfType<ColonyShip>();
			Vector3 left = -colonyShip.getTransform().right;
			Vector3 airlockPosition = colonyShip.getPosition() + left * 25.0f;
			airlockPosition.y = 0.0f;

			ModuleType airlock = TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeAirlock>();
			TutorialStage stage = new TutorialStage("airlock", airlock.getIcon());
			stage.addTask(new TutorialTaskPlaceModule(airlock, airlock.getDefaultSize(), airlockPosition));
			stage.addTask(new TutorialTaskIncreaseSpeed());
			mStages.Add(stage);

			ModuleType oxygenGenerator = TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeOxygenGenerator>();
			stage = new TutorialStage("oxygen", oxygenGenerator.getIcon());
			stage.addTask(new TutorialTaskPlaceModule(oxygenGenerator, oxygenGenerator.getDefaultSize(), airlockPosition + left * 20.0f));
			mStages.Add(stage);
		}
	}
}
