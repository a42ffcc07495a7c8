/*
 * Shows the security alert level on screen, flashing while an alert is on.
 */
using UnityEngine;

namespace Planetbase
{
	public class GuiAlertRenderer
	{
		private const float FlashPeriod = 1.0f;

		private float mAlertTime;

		public void update(AlertState state, float unscaledTimeStep)
		{
			mAlertTime = state == AlertState.NoAlert ? 0f : mAlertTime + unscaledTimeStep;
		}

		// The alert's name across the top of the screen, in its colour, shown the first half of each period
		public void render(AlertState state)
		{
			if (state != AlertState.NoAlert && mAlertTime % FlashPeriod < FlashPeriod * 0.5f)
			{
				GUI.color = state == AlertState.RedAlert ? Sign.SeverityColors[2] : Sign.SeverityColors[0];
				GUI.Label(new Rect(0.0f, Screen.height * 0.1f, Screen.width, Screen.height * 0.05f), StringList.get(state == AlertState.RedAlert ? "red_alert" : "yellow_alert"));
				GUI.color = Color.white;
			}
		}
	}
}
