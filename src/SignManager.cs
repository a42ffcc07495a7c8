/*
 * Loads the warning-sign textures once, when the singleton is built, into an array indexed by each
 * SignType's integer value. getTexture returns the texture by casting the type to an index. A
 * texture that fails to load is logged and stored as null, so getTexture returns null for that
 * sign.
 */
using UnityEngine;

namespace Planetbase
{
    public class SignManager : Singleton<SignManager>
    {
        private Texture2D[] mTextures;

        public SignManager()
        {
            // Every SignType cast to int must be below 14. Slots with no add call stay null.
            mTextures = new Texture2D[14];
            
            add(SignType.Power, "warning_power");
            add(SignType.Oxygen, "warning_oxygen");
            add(SignType.Food, "warning_food");
            add(SignType.Water, "warning_water");
            add(SignType.Sleep, "warning_sleep");
            add(SignType.Condition, "warning_condition");
            add(SignType.Morale, "warning_morale");
            add(SignType.Health, "warning_health");
            add(SignType.Disabled, "warning_disabled");
            add(SignType.Locked, "warning_locked");
            add(SignType.Unoperated, "warning_unoperated");
            add(SignType.HighPriority, "warning_high_priority");
        }

        private void add(SignType signType, string textureName)
        {
            // All textures are loaded from the Textures/WarningSigns folder, with the given name
            // appended.
            Texture2D texture = ResourceList.loadTexture("Textures/WarningSigns/" + textureName);

            if (texture == null)
            {
                Debug.LogWarning("Could not load indicator texture: " + textureName);
            }

            mTextures[(int)signType] = texture;
        }

        public Texture2D getTexture(SignType type)
        {
            return mTextures[(int)type];
        }
    }
}
