/*
 * Base of the interactions using a component (bed, table, console). The user takes the component's
 * next interaction point, whose anchor, transition point and transition animations it uses, and
 * plays the component's usage animations. The point is saved with the interaction.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Planetbase
{
	public abstract class InteractionComponent : Interaction
	{
		protected int mInteractionPoint;

		protected ConstructionComponent getComponent()
		{
			return mSelectable as ConstructionComponent;
		}

		protected override void init(Character character, Selectable selectable)
		{
			base.init(character, selectable);
			mInteractionPoint = getComponent().nextInteractionPointIndex();
		}

		protected override void serialize(XmlNode parent, string name)
		{
			base.serialize(parent, name);
			Serialization.serializeInt(parent.LastChild, "interaction-point", mInteractionPoint);
		}

		protected override void deserialize(XmlNode node)
		{
			base.deserialize(node);
			mInteractionPoint = Serialization.deserializeInt(node["interaction-point"]);
			getComponent().setUsedInteractionPointIndex(mInteractionPoint);
		}

		public override Transform getAnchorPoint()
		{
			return getComponent().getAnchorPoint(mInteractionPoint);
		}

		public override Transform getTransitionInPoint()
		{
			return getComponent().getTransitionPoint(mInteractionPoint);
		}

		public override Transform getTransitionOutPoint()
		{
			return getComponent().getTransitionPoint(mInteractionPoint);
		}

		public override CharacterAnimation getCharacterAnimationInTransition(Character character)
		{
			return getComponent().getAnimationInTransition(mInteractionPoint);
		}

		public override CharacterAnimation getCharacterAnimationOutTransition(Character character)
		{
			return getComponent().getAnimationOutTransition(mInteractionPoint);
		}

		public override List<CharacterAnimation> getCharacterAnimations(Character character)
		{
			return getComponent().getUsageAnimations();
		}
	}
}
