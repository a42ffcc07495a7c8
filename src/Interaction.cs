/*
 * Keeps a static registry of interactions, each linking a character to another selectable while an
 * animation plays. create builds one either through init or from saved XML, and postInit then
 * registers it with both participants and the registry. updateAll ticks every entry once per frame
 * and destroys those that report completion, along with any queued by destroyDeferred.
 * serializeAll and deserializeAll save and rebuild the registry, recreating each concrete subclass
 * from its stored type name.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Planetbase
{
	// Generic base class for all things character-selectable interactions where the character plays an animation that doesn't necessarily lead to a new goal
	public abstract class Interaction
	{
		// Creates an interaction with a character and another selectable (such as a resource, or another character).
		// Don't use "new Interaction", use this instead.
		public static Interaction create<T>(Character character, Selectable selectable) where T : Interaction, new()
		{
			Interaction interaction = new T();
			interaction.init(character, selectable);
			interaction.postInit();
			return interaction;
		}

		// Loads an interacton from an xml node
		public static Interaction create(string typeName, XmlNode xmlNode)
		{
			// The saved name is resolved inside the Planetbase namespace, so a subclass must live
			// there and have a parameterless constructor; an unknown name yields a null Type,
			// which Activator rejects with an exception.
			Type type = Type.GetType("Planetbase." + typeName);
			Interaction interaction = (Interaction)Activator.CreateInstance(type);
			interaction.deserialize(xmlNode);
			interaction.postInit();
			return interaction;
		}

		// Runs the interaction for one frame.
		// Returns true if the interaction should be removed.
		public virtual bool update(float timeStep)
		{
			// Subclasses call this first and stop once it returns true; the interaction ends when
			// either participant is missing or destroyed or the character is dead.
			mTime += timeStep;
			if (mCharacter == null || mCharacter.isDead() || mCharacter.isDestroyed() ||
				mSelectable == null || mSelectable.isDestroyed())
			{
				return true;
			}
			
			return false;
		}

		public void destroyDeferred()
		{
			// The entry is destroyed at the end of the current or next updateAll, not here.
			mPendingDestruction.Add(this);
		}

		public Selectable getOther(Selectable selectable)
		{
			// Given the character, returns the selectable; given anything else, returns the
			// character, so either side can find its partner.
			return mCharacter != selectable ? mCharacter : mSelectable;
		}

		// Determines the character animations to use
		public virtual List<CharacterAnimation> getCharacterAnimations(Character character)
		{
			return null;
		}

		// Determines the character animation to use while transitioning to an attachmentPoint 
		public virtual CharacterAnimation getCharacterAnimationInTransition(Character character)
		{
			return null;
		}

		// Determines the character animation to use while transitioning away from anchorPoint 
		public virtual CharacterAnimation getCharacterAnimationOutTransition(Character character)
		{
			return null;
		}

		// The point where the character will stay after the interaction.
		public virtual Transform getAnchorPoint()
		{
			return null;
		}

		// Where a character in exterior space should head for to go through the transition in animation.
		public virtual Transform getTransitionInPoint()
		{
			return null;
		}
		
		// Where a character in exterior space should head for to come back to interior after the interaction.
		public virtual Transform getTransitionOutPoint()
		{
			return null;
		}
		
		public virtual string getDescription()
		{
			string description = null;
			if (Singleton<DebugManager>.getInstance().showExtraDescriptionInfo())
			{
				// Extra debug text only; otherwise subclasses append to a null string.
				description = GetType().Name + ", Time: " + mTime.ToString("0.0") + "\n";
			}
			return description;
		}

		// Describes what other characters can see the character doing in this interaction
		public virtual string getPassiveDescription()
		{
			return StringList.get("being_used", mCharacter.getName());
		}

		public Character getCharacter()
		{
			return mCharacter;
		}

		public Selectable getSelectable()
		{
			return mSelectable;
		}

		// Used to determine if this interaction is restoring a status.
		public virtual bool isRestoreStatusInteraction()
		{
			return false;
		}

		// Used to determine if the entity using this interaction requires a tracksuit
		public virtual bool requiresTracksuit()
		{
			return false;
		}

		// Used to determine if the entity using this interaction needs to have an uncovered head
		public virtual bool requiresUncoveredHead()
		{
			return false;
		}

		public static void updateAll(float timeStep)
		{
			// The count is captured once, so interactions created during the loop wait for the
			// next frame, and finished ones are queued rather than removed, keeping indices valid.
			for (int i = 0, count = mInteractions.Count; i < count; ++i)
			{
				Interaction interaction = mInteractions[i];
				if (interaction.update(timeStep))
				{
					mPendingDestruction.Add(interaction);
				}
			}

			for (int i = 0, count = mPendingDestruction.Count; i < count; ++i)
			{
				mPendingDestruction[i].destroy();
			}

			// Clearing after the destroy loop ensures each queued entry is handled in a single
			// pass.
			mPendingDestruction.Clear();
		}

		public static void destroyAll()
		{
			// Only the registry list is emptied; destroy is not called, so nothing is removed from
			// characters or selectables and pending destructions stay queued.
			mInteractions.Clear();
		}

		public static void serializeAll(XmlNode rootNode, string name)
		{
			XmlNode node = Serialization.createNode(rootNode, name);
			foreach (Interaction interaction in mInteractions)
			{
				// Just to be sure they're in a valid state
				if (!interaction.getCharacter().isDestroyed() && !interaction.getSelectable().isDestroyed())
				{
					// Each node stores the subclass name plus references to both participants.
					interaction.serialize(node, "interaction");
				}
			}
		}

		public static void deserializeAll(XmlNode node)
		{
			if (node != null)
			{
				foreach (XmlNode interactionNode in node.ChildNodes)
				{
					// Other child nodes are ignored; each loaded interaction registers itself
					// through postInit inside create.
					if (interactionNode.Name == "interaction")
					{
						create(Serialization.deserializeType(interactionNode), interactionNode);
					}
				}
			}
		}
		
		protected virtual void init(Character character, Selectable selectable)
		{
			mCharacter = character;
			mSelectable = selectable;
		}

		protected virtual void serialize(XmlNode parent, string name)
		{
			XmlNode node = Serialization.createNode(parent, name, GetType().Name);
			Serialization.serializeSelectable(node, "character", mCharacter);
			Serialization.serializeSelectable(node, "selectable", mSelectable);
		}

		protected virtual void deserialize(XmlNode node)
		{
			mCharacter = (Character)Serialization.deserializeSelectable(node["character"]);
			mSelectable = Serialization.deserializeSelectable(node["selectable"]);
		}
		
		protected virtual void postInit()
		{
			// Both participants are linked first, then the interaction joins the list that
			// updateAll walks.
			mCharacter.addInteraction(this);
			mSelectable.addInteraction(this);
			mInteractions.Add(this);
		}
		
		// Called when update returns true
		public virtual void destroy()
		{
			// Participants already destroyed are skipped, but the entry always leaves the
			// registry.
			if (!mCharacter.isDestroyed())
			{
				mCharacter.removeInteraction(this);
			}
			
			if (!mSelectable.isDestroyed())
			{
				mSelectable.removeInteraction(this);
			}

			mInteractions.Remove(this);
		}

		protected Character		mCharacter;
		protected Selectable	mSelectable;
		/// <summary>
		/// Seconds since creation, accumulated in update; the base serialize does not save it, so a
		/// loaded interaction starts again from zero.
		/// </summary>
		protected float			mTime;

		// Deferring destruction so as to avoid invalidating iterators in update()
		static readonly List<Interaction> mPendingDestruction = new List<Interaction>();

		/// <summary>
		/// Every live interaction, shared by all characters and walked by updateAll.
		/// </summary>
		static readonly List<Interaction> mInteractions = new List<Interaction>();
	}
}
