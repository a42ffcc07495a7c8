/*
 * Base of the windows that GameGui shows one at a time (and that GuiRenderer.renderWindow draws):
 * each window lays out and draws its own content inside the rectangle the renderer gives it.
 * An exclusive window takes the input and hides the menus, the message log and the panels.
 */
using GuiDefinitions;
using UnityEngine;

namespace Planetbase
{
	public abstract class GuiWindow
	{
		public enum Exclusivity
		{
			NonExclusive,
			Exclusive
		}

		protected Callback mOnCancel;

		public Exclusivity getExclusivity()
		{
			return Exclusivity.Exclusive;
		}

		public void setOnCancelCallback(Callback onCancel)
		{
			mOnCancel = onCancel;
		}

		// Centered on the screen; windows with more content override it.
		public virtual Rect getRect()
		{
			float height = Screen.height * 0.4f;
			float width = height * 1.6f;
			return new Rect((Screen.width - width) * 0.5f, (Screen.height - height) * 0.5f, width, height);
		}

		// Called every fixed step while the window is open: windows that show live game data
		// refresh it here; windows with fixed content have nothing to refresh.
		public virtual void update(int frameIndex)
		{
		}

		public abstract void render(GuiRenderer renderer, Rect rect);

		protected void cancel()
		{
			mOnCancel(null);
		}
	}
}
