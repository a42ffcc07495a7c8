/*
 * A visitor come with a visitor ship: a human of no use to the colony, who eats, drinks and is healed
 * there as it needs, then goes back on board.
 */
using UnityEngine;

namespace Planetbase
{
	public class Visitor : Human
	{
		public Visitor(Vector3 position, Ship ownedShip) : base(TypeList<Specialization, SpecializationList>.find<Worker>(), position, Location.Exterior)
		{
			setName(StringList.get("visitor") + " " + mId);
			mOwnedShip = ownedShip;
			mRuleSet = AiRuleSet.VisitorRules;
		}

		public override Texture2D getIcon()
		{
			return ResourceList.StaticIcons.Visitor;
		}
	}
}
