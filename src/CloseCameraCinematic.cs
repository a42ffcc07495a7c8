/*
 * The close camera: follows one selected object from near by, until it is finished by the player or
 * the object can no longer be followed. Only modules offer it: the camera takes the pose of the
 * module's own camera, and the module's top is hidden as while editing it. Finishing puts the camera
 * back where it was and the top as the player had the tops.
 */
using UnityEngine;

namespace Planetbase
{
	public class CloseCameraCinematic : Cinematic
	{
		private Selectable mSelectable;
		private bool mRenderTops;
		private SimpleTransform mStartTransform;
		private bool mFinished;

		public CloseCameraCinematic(Selectable selectable, bool renderTops)
		{
			mSelectable = selectable;
			mRenderTops = renderTops;

			Transform camera = CameraManager.getInstance().getTransform();
			mStartTransform = new SimpleTransform(camera.position, camera.rotation);
			getModule().setRenderTop(false);
		}

		public Selectable getSelectable()
		{
			return mSelectable;
		}

		public void finish()
		{
			Transform camera = CameraManager.getInstance().getTransform();
			camera.position = mStartTransform.getPosition();
			camera.rotation = mStartTransform.getRotation();
			getModule().setRenderTop(mRenderTops);
			mFinished = true;
		}

		public override bool update(float timeStep)
		{
			if (!mFinished)
			{
				Transform moduleCamera = getModule().getModuleCamera().transform;
				Transform camera = CameraManager.getInstance().getTransform();
				camera.position = moduleCamera.position;
				camera.rotation = moduleCamera.rotation;
			}
			return mFinished;
		}

		private Module getModule()
		{
			return (Module)mSelectable;
		}
	}
}
