/*
 * The camera sequence that celebrates a milestone reached: with the black bars in and the dome
 * tops shown, the camera circles once around the point it looks at, then comes back to where it
 * was, and the tops are set back as the player had them.
 */
using UnityEngine;

namespace Planetbase
{
	public class MilestoneCinemetic : Cinematic
	{
		public const float Duration = 8.0f;
		public const float PivotDistance = 40.0f;

		private Milestone mMilestone;
		private bool mRenderTops;
		private float mTime;
		private SimpleTransform mStartTransform;
		private Vector3 mPivot;

		public MilestoneCinemetic(Milestone milestone, bool renderTops)
		{
			mMilestone = milestone;
			mRenderTops = renderTops;

			Transform camera = CameraManager.getInstance().getTransform();
			mStartTransform = new SimpleTransform(camera.position, camera.rotation);
			mPivot = camera.position + camera.forward * PivotDistance;
			Construction.setRenderTops(true);
		}

		public override bool update(float timeStep)
		{
			mTime += timeStep;
			mBlackBars = Mathf.Clamp01(Mathf.Min(mTime, Duration - mTime));

			Transform camera = CameraManager.getInstance().getTransform();
			if (mTime < Duration)
			{
				Quaternion turn = Quaternion.AngleAxis(360.0f * timeStep / Duration, Vector3.up);
				camera.position = mPivot + turn * (camera.position - mPivot);
				camera.rotation = turn * camera.rotation;
				return false;
			}

			camera.position = mStartTransform.getPosition();
			camera.rotation = mStartTransform.getRotation();
			Construction.setRenderTops(mRenderTops);
			return true;
		}
	}
}
