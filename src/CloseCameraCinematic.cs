/*
 * The close camera: follows one selected object from near by, until it is finished by the player or
 * the object can no longer be followed.
 */
using System;

namespace Planetbase
{
	public class CloseCameraCinematic : Cinematic
	{
		private Selectable mSelectable;
		private bool mRenderTops;

		public CloseCameraCinematic(Selectable selectable, bool renderTops)
		{
			mSelectable = selectable;
			mRenderTops = renderTops;
		}

		public Selectable getSelectable()
		{
			return mSelectable;
		}

		public void finish()
		{
			throw new NotImplementedException("selection");
		}
	}
}
