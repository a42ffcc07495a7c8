/*
 * Keyboard shortcuts of the game: a key press calls its callback, unless an exclusive window takes
 * the input; a short cooldown keeps a held key from repeating.
 */
using System.Collections.Generic;
using GuiDefinitions;
using UnityEngine;

namespace Planetbase
{
	public class ShortcutManager : Singleton<ShortcutManager>
	{
		private const float RepeatCooldown = 0.2f;

		private Dictionary<KeyCode, Callback> mShortcuts = new Dictionary<KeyCode, Callback>();
		private float mCooldown;

		public void addShortcut(KeyCode key, Callback callback)
		{
			mShortcuts[key] = callback;
		}

		public void update(float unscaledTimeStep)
		{
			if (mCooldown > 0f)
			{
				mCooldown -= unscaledTimeStep;
			}
		}

		// True if the event was a shortcut, which is then used up.
		public bool onGuiEvent(Event e, bool inputExclusive)
		{
			Callback callback;
			if (!inputExclusive && mCooldown <= 0f && e.type == EventType.KeyDown && mShortcuts.TryGetValue(e.keyCode, out callback))
			{
				mCooldown = RepeatCooldown;
				e.Use();
				callback(null);
				return true;
			}
			return false;
		}
	}
}
