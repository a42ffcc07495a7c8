/*
 * Shows the security alert level on screen, flashing while an alert is on.
 */
namespace Planetbase
{
	public class GuiAlertRenderer
	{
		private float mAlertTime;

		public void update(AlertState state, float unscaledTimeStep)
		{
			mAlertTime = state == AlertState.NoAlert ? 0f : mAlertTime + unscaledTimeStep;
		}

		public void render(AlertState state)
		{
			if (state != AlertState.NoAlert)
			{
				throw new System.NotImplementedException("disasters");
			}
		}
	}
}
