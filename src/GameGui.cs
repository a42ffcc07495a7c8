/*
 * The in-game interface's window slot and mini panels: at most one window is open at a time (its
 * cancel closes it through the game's callback), and the mini panels cycle between the general and
 * resource panels together, the general panel alone, and the resource panel alone.
 */
using GuiDefinitions;

namespace Planetbase
{
	public class GameGui
	{
		private const int PanelGeneral = 1;
		private const int PanelResources = 2;

		// Visible panels of each cycle step, as PanelGeneral/PanelResources bits.
		private static readonly int[] PanelSteps = new int[] { PanelGeneral | PanelResources, PanelGeneral, PanelResources };

		private GuiWindow mWindow;
		private Callback mOnWindowCancel;
		private int mPanelStep;

		public GameGui(Callback onWindowCancel)
		{
			mOnWindowCancel = onWindowCancel;
		}

		public void update(int frameIndex)
		{
			if (mWindow != null)
			{
				mWindow.update(frameIndex);
			}
		}

		public void render(GuiRenderer renderer, Callback onHelp)
		{
			if (mWindow != null)
			{
				renderer.renderWindow(mWindow, onHelp);
			}
		}

		public GuiWindow getWindow()
		{
			return mWindow;
		}

		public void setWindow(GuiWindow window)
		{
			mWindow = window;
			if (mWindow != null)
			{
				mWindow.setOnCancelCallback(mOnWindowCancel);
			}
		}

		public bool isWindowVisible()
		{
			return mWindow != null;
		}

		public void toggleWindow<T>(object parameter) where T : GuiWindow, new()
		{
			if (mWindow is T)
			{
				setWindow(null);
			}
			else
			{
				setWindow(new T());
			}
		}

		public void toggleWindow(GuiWindow window)
		{
			if (mWindow != null && mWindow.GetType() == window.GetType())
			{
				setWindow(null);
			}
			else
			{
				setWindow(window);
			}
		}

		public void cyclePanels()
		{
			mPanelStep = (mPanelStep + 1) % PanelSteps.Length;
		}

		public bool isMiniPanelVisible(int panel)
		{
			return (PanelSteps[mPanelStep] & panel) != 0;
		}
	}
}
