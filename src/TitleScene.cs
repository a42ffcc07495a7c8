/*
 * The 3D background shared by the title screens; it also eases the screens' slide-in offset.
 */
using UnityEngine;

namespace Planetbase
{
	public class TitleScene : Singleton<TitleScene>
	{
		private const float SlideSpeed = 8f;

		// Eases offset towards 0, its rest value.
		public void updateOffset(ref float offset)
		{
			offset -= offset * Mathf.Min(1f, Time.deltaTime * SlideSpeed);
		}
	}
}
