/*
 * A landing ship that brings new colonists to a landing pad: once landed, they come out behind it
 * and join the colony. Their specializations are drawn among the human ones (bots, which have a
 * trade value, are bought from merchants instead).
 */
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
	public class ColonistShip : LandingShip
	{
		protected override GameObject getPrefab()
		{
			return ResourceUtil.loadPrefab("Prefabs/Ships/PrefabColonistShip");
		}

		public override void onLanded()
		{
			base.onLanded();
			if (mIntruders)
			{
				// Half as many intruders as colonists, plus the planet's extra ones: security
				// detects them as they come out
				for (int i = 0; i < ((mSize == Size.Regular) ? 2 : 4) + PlanetManager.getCurrentPlanet().getExtraIntruders(); ++i)
				{
					new Intruder(getSpawnPosition(i), this);
				}
				MessageLog.getInstance().addMessage(new Message(StringList.get("message_intruders"), ResourceList.StaticIcons.Intruder, this, Message.FlagWarning));
				SecurityManager.getInstance().setAlertState(AlertState.YellowAlert);
				return;
			}
			List<Specialization> specializations = TypeList<Specialization, SpecializationList>.get().FindAll(specialization => specialization.getValue() == 0);
			int count = (mSize == Size.Regular) ? 4 : 8;
			for (int i = 0; i < count; ++i)
			{
				Character.create(specializations[Random.Range(0, specializations.Count)], getSpawnPosition(i), Location.Exterior);
			}
		}
	}
}
