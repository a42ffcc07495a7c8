/*
 * A landing ship that brings the visitors of an accepted visitor event and takes them away again:
 * patients come injured, travellers hungry. It takes off once every visitor is back on board (or
 * dead).
 */
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
	public class VisitorShip : LandingShip
	{
		private VisitorShipType mVisitorShipType;
		private List<Visitor> mVisitors = new List<Visitor>();

		protected override GameObject getPrefab()
		{
			return ResourceUtil.loadPrefab("Prefabs/Ships/PrefabVisitorShip");
		}

		protected override void init(Module targetModule, Size size, VisitorShipType visitorShipType)
		{
			mVisitorShipType = visitorShipType;
			base.init(targetModule, size, visitorShipType);
		}

		public override void onLanded()
		{
			base.onLanded();
			int count = (mSize == Size.Regular) ? 3 : 6;
			for (int i = 0; i < count; ++i)
			{
				Visitor visitor = new Visitor(getSpawnPosition(i), this);
				if (mVisitorShipType == VisitorShipType.Patients)
				{
					visitor.setCondition(TypeList<ConditionType, ConditionTypeList>.find<ConditionTraumaInjuries>());
				}
				else
				{
					visitor.decayIndicator(CharacterIndicator.Nutrition, 0.6f);
				}
				mVisitors.Add(visitor);
			}
		}

		protected override bool canTakeOff()
		{
			return base.canTakeOff() && mVisitors.TrueForAll(visitor => visitor.isDestroyed() || visitor.isDead());
		}
	}
}
