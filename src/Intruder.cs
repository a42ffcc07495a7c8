/*
 * A hostile human come with a colonist ship: armed (status flag 1) and hostile (flag 2), it goes
 * after the colonists, which security detects as soon as it lands.
 */
using UnityEngine;

namespace Planetbase
{
	public class Intruder : Human
	{
		public Intruder(Vector3 position, Ship ownedShip) : base(TypeList<Specialization, SpecializationList>.find<Guard>(), position, Location.Exterior)
		{
			setName(StringList.get("intruder") + " " + mId);
			mOwnedShip = ownedShip;
			mStatusFlags = 1 | 2;
			mRuleSet = AiRuleSet.IntruderRules;
		}

		public override Texture2D getIcon()
		{
			return ResourceList.StaticIcons.Intruder;
		}
	}
}
