/*
 * Provides the shared base for anything the player can pick in the world. It tracks selection
 * state, a set of warning signs keyed by sign type, the characters that target it and the
 * interactions in progress on it. Every sign change goes through prioritizeSigns, so only the
 * single most important sign is shown. The targeter and interaction lists feed debug descriptions,
 * user counting and the resource-delivery checks used by character AI. Recycling turns the amounts
 * from calculateRecycleAmounts into idle resources dropped around the object, and destroy removes
 * sign models and sounds but leaves the sign map in place.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Planetbase
{
	public abstract class Selectable
	{	// Protected member variables
		protected bool mSelected = false;

		/// <summary>
		/// Subclasses must create this wrapper, because getDescriptionItems, setDescriptionItem and
		/// addInteraction use it without a null check.
		/// </summary>
		protected ListWrapper<DescriptionItem> mDescriptionItems = null;
		/// <summary>
		/// Created by addInteraction and null until the first interaction, so readers check for
		/// null.
		/// </summary>
		protected List<Interaction> mInteractions = null;
		/// <summary>
		/// addTargeter does not filter duplicates, so the same targeter added twice is counted
		/// twice.
		/// </summary>
		protected List<Selectable> mTargeters = new List<Selectable>();

		/// <summary>
		/// Keyed by the integer value of SignType, so each sign type has at most one Sign.
		/// </summary>
		private Dictionary<int, Sign> mSigns = new Dictionary<int, Sign>();
		#region Public pure virtual methods
		public abstract string getName();
		public abstract Texture2D getIcon();
		public abstract GameObject getGameObject();
		public abstract GameObject getSelectionModel();
		public abstract Vector3 getPosition();
		public abstract float getHeight();
		public abstract float getRadius();
		public abstract Location getLocation();
		public abstract int getId();
		#endregion
		#region Public virtual methods
		public virtual bool useExtrudedSelection()
		{
			return false;
		}
		public virtual float getOutlineWidth()
		{
			return 0.5f;
		}
		/// <summary>
		/// Returns an empty string unless the debug manager enables extra info. In that case it
		/// builds one line of targeter names and one line of interacting character names.
		/// </summary>
		public virtual string getDescription()
		{
			string description = string.Empty;
			if(DebugManager.getInstance().showExtraDescriptionInfo())
			{	// Handle targeters
				if(mTargeters.Count > 0)
				{
					description += "Targeted by: ";
					for(int i = 0; i < mTargeters.Count; i++)
					{
						Selectable targeter = mTargeters[i];
						description += targeter.getName();
						if(i < mTargeters.Count - 1)
						{
							description += ", ";
						}
					}
					description += "\n";
				}
				if(mInteractions != null && mInteractions.Count > 0)
				{
					description += "Interacting with: ";
					for(int i = 0; i < mInteractions.Count; i++)
					{
						Interaction interaction = mInteractions[i];
						Character character = interaction.getCharacter();
						if(character != null)
						{
							description += character.getName();
							if(i < mInteractions.Count - 1)
							{
								description += ", ";
							}
						}
					}
					description += "\n";
				}

			}
			return description;
		}
		public virtual string getSubtitle()
		{
			return string.Empty;
		}
		public virtual bool isDeleteable(out bool buttonEnabled)
		{
			buttonEnabled = true;
			return true;
		}
		/// <summary>
		/// Creates one Resource per unit of each amount at a random flat offset within getRadius of
		/// the position, always in the exterior location, and drops it idle. An amount of 3 drops
		/// three separate resources. Nothing happens when calculateRecycleAmounts returns null,
		/// which is the base behaviour.
		/// </summary>
		public virtual void recycle()
		{
			ResourceAmounts costs = calculateRecycleAmounts();
			if(costs != null)
			{
				foreach(ResourceAmount resourceAmount in costs)
				{
					for(int i = 0; i < resourceAmount.getAmount(); i++)
					{
						Resource resource = Resource.create(resourceAmount.getResourceType(), getPosition() + MathUtil.randFlatVector(getRadius()), Location.Exterior);
						resource.drop(Resource.State.Idle);
					}
				}
			}
		}
		public virtual bool isDestroyed()
		{
			return false;
		}
		public virtual bool isActionMenuEnabled()
		{
			return true;
		}
		public virtual bool isEditable()
		{
			return false;
		}
		public virtual bool isLockable(out bool buttonLock)
		{
			buttonLock = false;
			return false;
		}
		/// <summary>
		/// Unlike clearSigns, this destroys the sign models but keeps their map entries. It also
		/// stops every sound played for this selectable.
		/// </summary>
		public virtual void destroy()
		{
			foreach(Sign sign in mSigns.Values)
			{	// Destroy model but keep entry to maintain state
				sign.destroy();
			}
			AudioPlayer.getInstance().stopSelectableSounds(this);
		}
		public virtual ICollection<Indicator> getIndicators()
		{
			return null;
		}
		public virtual List<DescriptionItem> getDescriptionItems()
		{
			return mDescriptionItems.get();
		}
		public void setDescriptionItem(DescriptionItem item, bool enabled)
		{
			if(enabled && !mDescriptionItems.contains(item))
			{
				mDescriptionItems.add(item);
			}
			else if(!enabled && mDescriptionItems.contains(item))
			{
				mDescriptionItems.remove(item);
			}
		}
		public virtual int getMaxUsers()
		{
			return 1;
		}
		public virtual ResourceContainer getResourceContainer()
		{
			return null;
		}
		#endregion
		#region Public non-virtual methods
		/// <summary>
		/// Also empties the map, so hasSign returns false afterwards.
		/// </summary>
		public void clearSigns()
		{	// Clear map
			foreach(Sign sign in mSigns.Values)
			{
				sign.destroy();
			}
			mSigns.Clear();
		}
		/// <summary>
		/// The model is restored only on a change from selected to deselected, and only when
		/// extruded selection is used. The outline is added or removed on every call.
		/// </summary>
		public virtual void setSelected(bool selected)
		{
			if(mSelected && !selected && useExtrudedSelection())
			{	// Restore model when de-selected
				restoreModel();
			}
			mSelected = selected;

			if(mSelected)
			{	// Add outline selection effect
				Selection.select(this);
			}
			else
			{	// Remove outline selection effect
				Selection.deSelect(this);
			}
		}
		public virtual void restoreModel()
		{	// Optional explicit method
		}
		public bool isSelected()
		{
			return mSelected;
		}
		/// <summary>
		/// If the only sign is already of this type, the call returns without touching it, so a new
		/// severity or texture is not applied. Otherwise every sign is removed and this one is
		/// created.
		/// </summary>
		public void setSingleSignEnabled(SignType signId, Sign.Severity severity, Texture2D texture = null)
		{	// Optimization to only clear signs when we have to
			if(mSigns.Count != 1 || !mSigns.ContainsKey((int)signId))
			{
				clearSigns();
				setSignEnabled(signId, severity, texture);
			}
		}
		/// <summary>
		/// An existing sign only gets its severity updated, and priorities are not recomputed. A
		/// missing sign is created on the sign anchor, using the texture, and then all signs are
		/// re-prioritized.
		/// </summary>
		public void setSignEnabled(SignType signId, Sign.Severity severity, Texture2D texture = null)
		{	// Set sign as visible and update prioritization
			mSigns.TryGetValue((int)signId, out Sign sign);
			if(sign != null)
			{
				sign.setSeverity(severity);
			}
			else
			{	// Create sign if not yet created
				mSigns[(int)signId] = new Sign(this, getSignAnchor().gameObject, signId, severity, texture);
				prioritizeSigns();
			}
		}
		public virtual Transform getSignAnchor()
		{
			return getGameObject().transform;
		}
		public virtual float getSignYOffset()
		{
			return 1f;
		}
		public virtual float getSignSize()
		{
			return 1f;
		}
		/// <summary>
		/// Does nothing when the type has no sign. Otherwise it removes the sign and lets the most
		/// important remaining sign become visible.
		/// </summary>
		public void setSignDisabled(SignType signId)
		{	// Hide sign and update prioritization
			Sign sign;
			mSigns.TryGetValue((int)signId, out sign);
			if(sign != null)
			{
				sign.destroy();
				mSigns.Remove((int)signId);
				prioritizeSigns();
			}
		}
		public Transform getTransform()
		{
			return getGameObject().transform;
		}
		public bool hasSign(SignType signId)
		{	// Check if sign exists
			return mSigns.ContainsKey((int)signId);
		}
		#endregion
		#region Protected methods
		/// <summary>
		/// Starts from the first sign in dictionary order and switches only when a later sign
		/// reports isMoreImportantThan the current pick. It then activates that one sign and
		/// deactivates all others.
		/// </summary>
		protected void prioritizeSigns()
		{
			if(mSigns.Count > 0)
			{	// Find most important sign
				Sign prioritySign = null;
				foreach(KeyValuePair<int, Sign> pair in mSigns)
				{
					Sign sign = pair.Value;
					if(prioritySign == null || sign.isMoreImportantThan(prioritySign))
					{
						prioritySign = sign;
					}
				}
				// Set priority sign visible
				foreach(KeyValuePair<int, Sign> pair in mSigns)
				{
					Sign sign = pair.Value;
					sign.setActive(sign == prioritySign);
				}
			}
		}
		protected void updateIndicator(Indicator indicator, float decreaseAmount, SignType signType)
		{
			indicator.decrease(decreaseAmount);

			updateSign(indicator, signType);
		}
		protected void updateSign(Indicator indicator, SignType signType)
		{
			if(indicator.isLow())
			{
				setSignEnabled(signType, indicator.getSignSeverity());
			}
			else
			{	// Disable sign if it exists
				setSignDisabled(signType);
			}
		}
		#endregion
		public virtual string getHelpId()
		{
			return GetType().Name;
		}
		public virtual ResourceAmounts calculateRecycleAmounts()
		{
			return null;
		}
		public override string ToString()
		{
			return getName();
		}
		public virtual List<CharacterAnimation> getUsageAnimations()
		{
			return null;
		}
		public virtual void setColor(Color color, bool immediate = false)
		{	// Default: No-op
		}
		#region Interactions
		/// <summary>
		/// Matches by character, not by interaction object.
		/// </summary>
		private bool anyInteractions(Character character)
		{
			if(mInteractions != null)
			{
				foreach(Interaction interaction in mInteractions)
				{
					if(interaction.getCharacter() == character)
					{
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// A duplicate character is only logged, and its interaction is still added. For any
		/// character other than this object itself, a description item with the interaction's
		/// passive text is added so the panel shows who is using it.
		/// </summary>
		public virtual void addInteraction(Interaction interaction)
		{
			if(anyInteractions(interaction.getCharacter()))
			{	// WARNING: Should never happen
				Debug.LogWarning(getName() + " already interacting with " + interaction.getCharacter().getName());
			}
			if(mInteractions == null)
			{
				mInteractions = new List<Interaction>();
			}
			mInteractions.Add(interaction);
			// Show passive description for interacting character
			Character character = interaction.getCharacter();
			if(character != this)
			{
				mDescriptionItems.add(new DescriptionItem(string.Empty, character.getIcon(), interaction.getPassiveDescription(), character));
			}
		}
		/// <summary>
		/// Expects addInteraction to have created the list. It removes only the first description
		/// item linked to the character, matching the single item that addInteraction adds.
		/// </summary>
		public virtual void removeInteraction(Interaction interaction)
		{
			mInteractions.Remove(interaction);
			// Remove passive description item for related character
			Character character = interaction.getCharacter();
			List<DescriptionItem> descriptionItems = mDescriptionItems.get();
			if(descriptionItems != null)
			{
				foreach(DescriptionItem descriptionItem in descriptionItems)
				{	// Find first item with description for this character
					if(descriptionItem.getSelectable() == character)
					{
						mDescriptionItems.remove(descriptionItem);
						break;
					}
				}
			}
		}
		public bool anyInteractions()
		{
			return mInteractions != null && mInteractions.Count > 0;
		}
		public Interaction getFirstInteraction()
		{	// Check that any interactions exist
			if(mInteractions != null && mInteractions.Count > 0)
			{
				return mInteractions[0];
			}
			return null;
		}
		#endregion
		#region Targeting
		public void addTargeter(Selectable selectable)
		{
			mTargeters.Add(selectable);
		}
		public void removeTargeter(Selectable selectable)
		{
			mTargeters.Remove(selectable);
		}
		public bool isTargeter(Selectable selectable)
		{
			return mTargeters.Contains(selectable);
		}
		public int getTargeterCount()
		{
			if(mTargeters != null)
			{
				return mTargeters.Count;
			}
			return 0;
		}
		/// <summary>
		/// Counts the targeters and interactions that may compete for this object, leaving out
		/// excludeCharacter and the object itself. Example: three targeters including
		/// excludeCharacter, plus two interactions of which one is by excludeCharacter, gives 2 + 1
		/// = 3.
		/// </summary>
		public int getPotentialUserCount(Character excludeCharacter)
		{
			int userCount = 0;
			if(mTargeters != null)
			{
				// Only one entry is subtracted for excludeCharacter.
				if(mTargeters.Contains(excludeCharacter))
				{
					userCount += mTargeters.Count - 1;
				}
				else
				{
					userCount += mTargeters.Count;
				}
			}
			if(mInteractions != null)
			{
				for(int i = 0; i < mInteractions.Count; i++)
				{	// Only characters and self can interact
					if(mInteractions[i].getCharacter() != excludeCharacter && mInteractions[i].getCharacter() != this)
					{
						userCount++;
					}
				}
			}
			return userCount;
		}
		/// <summary>
		/// Check if any targeter is delivering the specified resource
		/// </summary>
		public bool anyTargetersDeliveringResource(ResourceType resourceType, Character excludeCharacter)
		{	// Check that there are any targeters
			if(mTargeters != null)
			{
				for(int i = 0; i < mTargeters.Count; i++)
				{
					// Non-character targeters are skipped. A character counts when it already
					// carries a resource of this type or, failing that, when its current target is
					// a Resource of this type.
					Character character = mTargeters[i] as Character;
					if(character != null && character != excludeCharacter)
					{
						if(character.isLoaded() && character.getLoadedResource().getResourceType() == resourceType)
						{
							return true;
						}
						else
						{	// Check target for resource
							Target target = character.getTarget();
							if(target != null)
							{
								Resource resource = target.getSelectable() as Resource;
								if(resource != null && resource.getResourceType() == resourceType)
								{
									return true;
								}
							}
						}
					}
				}
			}
			return false;
		}
		public bool anyTargeters()
		{
			return mTargeters != null && mTargeters.Count > 0;
		}
		#endregion

		public int getInteractionCount()
		{
			if(mInteractions != null)
			{
				return mInteractions.Count;
			}
			return 0;
		}
		/// <summary>
		/// Expects the list to exist. An interaction that is not in the list also yields 0.
		/// </summary>
		public int getInteractionIndex(Interaction interaction)
		{
			int count = mInteractions.Count;
			for(int i = 0; i < count; i++)
			{
				if(mInteractions[i] == interaction)
				{
					return i;
				}
			}
			return 0;
		}

		#region Audio related
		public int playSound(GameSoundDefinition sound)
		{
			return AudioPlayer.getInstance().play(sound, this);
		}
		public int playSoundLoop(GameSoundDefinition sound)
		{
			return AudioPlayer.getInstance().playLoop(sound, this);
		}
		/// <summary>
		/// -1 means no sound. The id is reset through ref, so a second call does nothing.
		/// </summary>
		public void stopSound(ref int soundId)
		{
			if(soundId != -1)
			{
				AudioPlayer.getInstance().stopSound(soundId);
				soundId = -1;
			}
		}
		#endregion

		#region CameraController
		public virtual bool isCloseCameraAvailable()
		{
			return false;
		}
		#endregion
	}
}
