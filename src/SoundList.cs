/*
 * The sounds of the game world, loaded when a game starts. Modules and components may have sounds
 * of their own, found by type name; a type without such a sound gets none.
 */
using System.Collections.Generic;

namespace Planetbase
{
	/// <summary>
	/// Keeps one named sound for each game event, built when the instance is first created, and
	/// finds sounds for module and component types when they are asked for. getModuleSound and
	/// getComponentSound build a path from the type's runtime class name and pass it to
	/// getTypeSound. getTypeSound creates a definition once per path and caches it in mTypeSounds,
	/// storing null when no clip came back. destroyInstance forgets the instance, so the next
	/// getInstance builds new fields and an empty cache.
	/// </summary>
	public class SoundList : Singleton<SoundList>
	{
		public GameSoundDefinition ButtonClickWrong = new GameSoundDefinition("ButtonClickWrong");
		public GameSoundDefinition ConstructionPlace = new GameSoundDefinition("ConstructionPlace");
		public GameSoundDefinition ComponentPlace = new GameSoundDefinition("ComponentPlace");
		public GameSoundDefinition ConnectionPlace = new GameSoundDefinition("ConnectionPlace");
		public GameSoundDefinition ConstructionSelect = new GameSoundDefinition("ConstructionSelect");
		public GameSoundDefinition ConstructionRecycle = new GameSoundDefinition("ConstructionRecycle");
		public GameSoundDefinition ConstructionProcess = new GameSoundDefinition("ConstructionProcess");
		public GameSoundDefinition ConstructionRepair = new GameSoundDefinition("ConstructionRepair");
		public GameSoundDefinition RoofsOn = new GameSoundDefinition("RoofsOn");
		public GameSoundDefinition RoofsOff = new GameSoundDefinition("RoofsOff");
		public GameSoundDefinition MessageAlert = new GameSoundDefinition("MessageAlert");
		public GameSoundDefinition MessagePowerDown = new GameSoundDefinition("MessagePowerDown");
		public GameSoundDefinition Message = new GameSoundDefinition("Message");
		public GameSoundDefinition Laser = new GameSoundDefinition("Laser");
		public GameSoundDefinition Sparks = new GameSoundDefinition("Sparks");
		public GameSoundDefinition RedAlert = new GameSoundDefinition("RedAlert");
		public GameSoundDefinition Flee = new GameSoundDefinition("Flee");
		public GameSoundDefinition ShipAirRelease = new GameSoundDefinition("ShipAirRelease");
		public GameSoundDefinition ShipEngineTakeOff = new GameSoundDefinition("ShipEngineTakeOff");
		public GameSoundDefinition ShipEngineLanding = new GameSoundDefinition("ShipEngineLanding");
		public GameSoundDefinition ShipIdle = new GameSoundDefinition("ShipIdle");
		public GameSoundDefinition Ambient = new GameSoundDefinition("Ambient");
		public GameSoundDefinition AmbientSandstorm = new GameSoundDefinition("AmbientSandstorm");
		public GameSoundDefinition AmbientSolarFlare = new GameSoundDefinition("AmbientSolarFlare");

		/// <summary>
		/// Keyed by full path. A null value marks a path already found to have no clip.
		/// </summary>
		private Dictionary<string, SoundDefinition> mTypeSounds = new Dictionary<string, SoundDefinition>();

		public SoundDefinition getModuleSound(ModuleType moduleType, ModuleAction action)
		{
			// The action is appended straight after the class name with no separator, so a class X
			// and an action whose text is Y give "Modules/XY".
			return getTypeSound("Modules/" + moduleType.GetType().Name + action);
		}

		public SoundDefinition getComponentSound(ComponentType componentType)
		{
			// The key is only the runtime class name, so every component of one class shares one
			// sound.
			return getTypeSound("Components/" + componentType.GetType().Name);
		}

		// Null when the type has no sound clip.
		private SoundDefinition getTypeSound(string path)
		{
			SoundDefinition sound;
			// TryGetValue also succeeds for a cached null, so a path with no clip is tried only
			// once and then returns null from the cache.
			if (!mTypeSounds.TryGetValue(path, out sound))
			{
				sound = new GameSoundDefinition(path);
				if (sound.Clip == null)
				{
					sound = null;
				}
				// The entry is stored even when it is null, so the miss is remembered.
				mTypeSounds[path] = sound;
			}
			return sound;
		}
	}
}
