/*
 * The game camera: where it is and looks, the player's moves, turns and zoom, the cinematic it may
 * be playing, and the requests of the game screens (zoom lock while placing, focus on an edited
 * module, moves to a pose). It owns the scene's main camera object.
 */
using System.Xml;
using UnityEngine;

namespace Planetbase
{
	public class CameraManager : Singleton<CameraManager>
	{
		private const int TerrainMask = 1 << 8;
		private const float NewGamePitch = 45.0f;
		private const float NewGameDistance = 60.0f;
		private const float MinDistance = 10.0f;
		private const float MaxDistance = 100.0f;
		private const float MinHeight = 3.0f;
		private const float MoveSpeed = 50.0f;
		private const float TurnSpeed = 90.0f;
		// Metres nearer for a unit of the Zoom axis (a wheel notch is a tenth)
		private const float ZoomSpeed = 100.0f;

		private GameObject mCamera;
		private Cinematic mCinematic;
		private bool mZoomLocked;
		private bool mFocused;
		private Vector3 mFocusPosition;
		private float mFocusRadius;
		private SimpleTransform mTransitionStart;
		private SimpleTransform mTransitionTarget;
		private float mTransitionTime;
		private float mTransitionDuration;

		public CameraManager()
		{
			mCamera = new GameObject("Main Camera");
			mCamera.tag = "MainCamera";
			mCamera.AddComponent<Camera>();
		}

		public GameObject getCamera()
		{
			return mCamera;
		}

		public Transform getTransform()
		{
			return mCamera.transform;
		}

		public Vector3 getPosition()
		{
			return mCamera.transform.position;
		}

		public Vector3 getDirection()
		{
			return mCamera.transform.forward;
		}

		public bool isSoundInRange(SoundDefinition sound, Vector3 position)
		{
			return (position - getPosition()).sqrMagnitude < sound.MaxDistance * sound.MaxDistance;
		}

		// A new colony is first seen from above the terrain's centre, looking down at it.
		public void onNewGame()
		{
			Vector3 center;
			PhysicsUtil.findFloor(TerrainGenerator.getInstance().getCenter(), out center, TerrainMask);
			Quaternion rotation = Quaternion.Euler(NewGamePitch, 0.0f, 0.0f);
			transition(new SimpleTransform(center - rotation * Vector3.forward * NewGameDistance, rotation), 0.0f);
		}

		// A game starts with the camera free: no cinematic, zoom lock or focus left from the last one.
		public void onGameStart()
		{
			mCinematic = null;
			mZoomLocked = false;
			mFocused = false;
		}

		public bool isCinematic()
		{
			return mCinematic != null;
		}

		public Cinematic getCinematic()
		{
			return mCinematic;
		}

		public void setCinematic(Cinematic cinematic)
		{
			mCinematic = cinematic;
		}

		public void lockZoom()
		{
			mZoomLocked = true;
		}

		public void unlockZoom()
		{
			mZoomLocked = false;
		}

		public void focusOnPosition(Vector3 position, float radius)
		{
			mFocused = true;
			mFocusPosition = position;
			mFocusRadius = radius;
		}

		public void unfocus()
		{
			mFocused = false;
		}

		// Moves the camera to the pose over the time; a time of 0 jumps there at once.
		public void transition(SimpleTransform target, float time)
		{
			mTransitionStart = new SimpleTransform(getPosition(), mCamera.transform.rotation);
			mTransitionTarget = target;
			mTransitionTime = 0.0f;
			mTransitionDuration = time;
			updateTransition(0.0f);
		}

		private void updateTransition(float timeStep)
		{
			mTransitionTime += timeStep;
			float t = mTransitionDuration > 0.0f ? Mathf.Clamp01(mTransitionTime / mTransitionDuration) : 1.0f;
			mCamera.transform.position = Vector3.Lerp(mTransitionStart.getPosition(), mTransitionTarget.getPosition(), t);
			mCamera.transform.rotation = Quaternion.Slerp(mTransitionStart.getRotation(), mTransitionTarget.getRotation(), t);
			if (t >= 1.0f)
			{
				mTransitionTarget = null;
			}
		}

		// Moves the camera on towards the pose it is going to, or else takes the player's controls
		// while no cinematic plays, and plays the cinematic, dropping it once it is over.
		public void update(float timeStep)
		{
			if (mTransitionTarget != null)
			{
				updateTransition(timeStep);
			}
			else if (mCinematic == null)
			{
				updateControls(timeStep);
			}
			if (mCinematic != null && mCinematic.update(timeStep))
			{
				mCinematic = null;
			}
		}

		// The arrows or W/A/S/D move the camera over the terrain, Q/E turn it about the point it looks
		// at, and the Zoom axis brings it nearer that point unless zoom is locked. While focused, it
		// looks at the focus position from within the focus radius, and does not move off it.
		private void updateControls(float timeStep)
		{
			Transform transform = mCamera.transform;
			Vector3 move = new Vector3(getKey(KeyCode.D, KeyCode.RightArrow) - getKey(KeyCode.A, KeyCode.LeftArrow), 0.0f, getKey(KeyCode.W, KeyCode.UpArrow) - getKey(KeyCode.S, KeyCode.DownArrow));
			float turn = (getKey(KeyCode.E, KeyCode.E) - getKey(KeyCode.Q, KeyCode.Q)) * TurnSpeed * timeStep;
			float zoom = mZoomLocked ? 0.0f : Input.GetAxisRaw("Zoom") * ZoomSpeed;
			if (!mFocused && move == Vector3.zero && turn == 0.0f && zoom == 0.0f)
			{
				return;
			}

			Vector3 target = mFocused ? mFocusPosition : getLookedAtPoint();
			Vector3 toTarget = target - transform.position;
			Vector3 direction = Quaternion.AngleAxis(turn, Vector3.up) * toTarget.normalized;
			float distance = Mathf.Clamp(toTarget.magnitude - zoom, MinDistance, mFocused ? mFocusRadius : MaxDistance);
			if (!mFocused)
			{
				target += Quaternion.Euler(0.0f, transform.rotation.eulerAngles.y, 0.0f) * move * (MoveSpeed * timeStep);
			}

			Vector3 position = target - direction * distance;
			Vector3 floor;
			if (PhysicsUtil.findFloor(position, out floor, TerrainMask))
			{
				transform.position = new Vector3(position.x, Mathf.Max(position.y, floor.y + MinHeight), position.z);
				transform.rotation = Quaternion.LookRotation(direction);
			}
		}

		private static float getKey(KeyCode key, KeyCode otherKey)
		{
			return Input.GetKey(key) || Input.GetKey(otherKey) ? 1.0f : 0.0f;
		}

		// Where the camera's view meets the terrain, or a point ahead when it looks above it.
		private Vector3 getLookedAtPoint()
		{
			RaycastHit hit;
			Ray ray = new Ray(getPosition(), getDirection());
			return Physics.Raycast(ray, out hit, float.MaxValue, TerrainMask) ? hit.point : ray.origin + ray.direction * NewGameDistance;
		}

		// Moves the camera, at its height and heading, to look at the position.
		public void scrollToPosition(Vector3 position)
		{
			Transform transform = mCamera.transform;
			transform.position = position - transform.forward * ((transform.position.y - position.y) / -transform.forward.y);
		}

		public void serialize(XmlNode rootNode, string name)
		{
			XmlNode node = Serialization.createNode(rootNode, name);
			Serialization.serializeVector3(node, "position", mCamera.transform.position);
			Serialization.serializeQuaternion(node, "rotation", mCamera.transform.rotation);
		}

		public void deserialize(XmlNode node)
		{
			mCamera.transform.position = Serialization.deserializeVector3(node["position"]);
			mCamera.transform.rotation = Serialization.deserializeQuaternion(node["rotation"]);
		}
	}
}
