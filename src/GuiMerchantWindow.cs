/*
 * The trade window of a landed merchant ship that can trade.
 */
using UnityEngine;

namespace Planetbase
{
	public class GuiMerchantWindow : GuiWindow
	{
		private MerchantShip mShip;

		public GuiMerchantWindow(MerchantShip ship)
		{
			mShip = ship;
		}

		public override void render(GuiRenderer renderer, Rect rect)
		{
			throw new System.NotImplementedException("ships");
		}
	}
}
