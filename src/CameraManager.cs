/*
 * The game camera: where it is and looks, the cinematic it may be playing, and the requests of the
 * game screens (zoom lock while placing, focus on an edited module, moves to a pose). It owns the
 * scene's main camera object.
 */
using System;
using System.Xml;
using UnityEngine;

namespace Planetbase
{
	public class CameraManager : Singleton<CameraManager>
	{
		private GameObject mCamera;
		private Cinematic mCinematic;
		private bool mZoomLocked;
		private bool mFocused;
		private Vector3 mFocusPosition;
		private float mFocusRadius;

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

		public void onNewGame()
		{
			throw new NotImplementedException("new-game");
		}

		public void onGameStart()
		{
			throw new NotImplementedException("new-game");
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

		// Moves the camera to the pose; a time of 0 jumps there at once.
		public void transition(SimpleTransform target, float time)
		{
			if (time > 0.0f)
			{
				throw new NotImplementedException("new-game");
			}
			mCamera.transform.position = target.getPosition();
			mCamera.transform.rotation = target.getRotation();
		}

		public void scrollToPosition(Vector3 position)
		{
			throw new NotImplementedException("messages");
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
