/*
 * A small coloured light on a module's edge that blinks once a second, shown while the module is
 * targeted.
 */
using UnityEngine;

namespace Planetbase
{
	public class BlinkingLight
	{
		private GameObject mObject;
		private Light mLight;
		private float mTime;

		public BlinkingLight(Vector3 localPosition, Color color, GameObject parent)
		{
			mObject = new GameObject();
			mObject.name = "Blinking Light";
			mObject.transform.SetParent(parent.transform, false);
			mObject.transform.localPosition = localPosition;
			mLight = mObject.AddComponent<Light>();
			mLight.type = LightType.Point;
			mLight.color = color;
			mLight.range = 2.0f;
		}

		public void update(float timeStep)
		{
			mTime = (mTime + timeStep) % 1.0f;
			mLight.intensity = mTime < 0.5f ? 1.0f : 0.0f;
		}

		public void destroy()
		{
			Object.Destroy(mObject);
		}
	}
}
