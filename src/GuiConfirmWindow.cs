/*
 * A yes/no question: Yes calls the confirm callback with the window's parameter, No calls the
 * cancel callback. It may list resource amounts (the recycle yield), so many per row.
 */
using GuiDefinitions;
using UnityEngine;

namespace Planetbase
{
	/// <summary>
	/// Yes only calls the confirm callback and does not close the window itself; only No closes it
	/// here, through cancel().
	/// </summary>
	public class GuiConfirmWindow : GuiWindow
	{
		private string mText;
		private Callback mOnConfirm;
		private object mParameter;
		/// <summary>
		/// This stays null with the short constructor, so no amounts are drawn and the question
		/// keeps the window to itself.
		/// </summary>
		private ResourceAmounts mAmounts;
		private int mAmountsPerRow;

		/// <summary>
		/// The parameter is left null, so Yes passes null to the confirm callback.
		/// </summary>
		public GuiConfirmWindow(string text, Callback onConfirm)
		{
			mText = text;
			mOnConfirm = onConfirm;
		}

		public GuiConfirmWindow(string text, Callback onConfirm, object parameter, ResourceAmounts amounts, int amountsPerRow)
		{
			mText = text;
			mOnConfirm = onConfirm;
			mParameter = parameter;
			mAmounts = amounts;
			mAmountsPerRow = amountsPerRow;
		}

		public override void render(GuiRenderer renderer, Rect rect)
		{
			float margin = GuiStyles.getIconMargin();
			Vector2 buttonSize = GuiRenderer.getMenuButtonSize(FontSize.Normal);

			GUIStyle textStyle = renderer.getLabelStyle(FontSize.Large, FontStyle.Bold, TextAnchor.MiddleCenter, FontType.Normal);
			// The question takes the top 40% of the window, and the amounts, if any, start right
			// below it.
			GUI.Label(new Rect(rect.x + margin, rect.y + margin, rect.width - margin * 2, rect.height * 0.4f), mText, textStyle);

			if (mAmounts != null)
			{
				renderer.renderResourceAmounts(mAmounts, rect.x + margin, rect.y + rect.height * 0.4f, mAmountsPerRow);
			}

			// Yes sits left of the centre line and No right of it, each half a margin away; with a
			// width of 400, a button width of 100 and a margin of 10, Yes starts at 95 and No at
			// 205 from the left edge.
			Rect buttonRect = new Rect(rect.x + rect.width * 0.5f - buttonSize.x - margin * 0.5f, rect.y + rect.height - buttonSize.y - margin, buttonSize.x, buttonSize.y);
			if (renderer.renderButton(buttonRect, StringList.get("yes")))
			{
				mOnConfirm(mParameter);
			}

			buttonRect.x += buttonSize.x + margin;
			if (renderer.renderButton(buttonRect, StringList.get("no")))
			{
				cancel();
			}
		}
	}
}
