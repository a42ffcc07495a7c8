/*
 * Title-screen artwork, assigned with the other assets of ResourceList.
 */
using System;
using UnityEngine;

namespace Planetbase
{
	[Serializable]
	public class TitleTextures
	{
		public Texture2D BackgroundLoadRight;
	}
}
