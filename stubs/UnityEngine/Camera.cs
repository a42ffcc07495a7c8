/* Stand-in for the game engine: perspective cameras (Camera): projection between the world and screen pixels
   (origin bottom-left, z = depth along the view); Camera.main is the first enabled active camera tagged "MainCamera". */
using System;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);

		public static Camera main
		{
			get
			{
				foreach (Camera c in EngineHost.sCameras)
				{
					if (c.enabled && !c.mDestroyed && c.gameObject.isInScene && c.gameObject.activeInHierarchy && c.gameObject.CompareTag("MainCamera"))
					{
						return c;
					}
				}
				return null;
			}
		}

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		private float tanHalfFov { get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		// View-space direction (z = 1) through a screen pixel.
		private Vector3 viewDirection(Vector3 screen)
		{
			float nx = screen.x / Screen.width * 2f - 1f, ny = screen.y / Screen.height * 2f - 1f;
			return new Vector3(nx * tanHalfFov * aspect, ny * tanHalfFov, 1f);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float z = Math.Abs(v.z) < 1e-6f ? 1e-6f : v.z;
			float nx = v.x / (z * tanHalfFov * aspect), ny = v.y / (z * tanHalfFov);
			return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return transform.position + transform.rotation * (viewDirection(position) * position.z);
		}

		// The ray starts on the near plane.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 d = viewDirection(position);
			return new Ray(transform.position + transform.rotation * (d * nearClipPlane), transform.rotation * d);
		}
	}
}
