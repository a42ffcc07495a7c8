/*
 * The bottom menus of the game and which one shows: the main menu (build, roofs, speed, quick save,
 * grids, help, game menu), the build menu (one item per module type, and back), the action menu of
 * the selection and the edit menu of a module. Items call GameStateGame's public callbacks.
 */
namespace Planetbase
{
	public class GuiMenuSystem
	{
		private GuiMenu mMainMenu;
		private GuiMenu mBuildMenu;
		private GuiMenu mCurrentMenu;
		private GuiMenuItem mQuickSaveItem;

		public void init(GameStateGame game)
		{
			IconContainer icons = ResourceList.StaticIcons;

			mQuickSaveItem = new GuiMenuItem(icons.Quicksave, StringList.get("tooltip_quicksave"), game.onQuickSave);
			mQuickSaveItem.setEnabled(!game.inTutorial());

			mMainMenu = new GuiMenu();
			mMainMenu.addItem(new GuiMenuItem(icons.Build, StringList.get("tooltip_build"), onBuildMenu));
			mMainMenu.addItem(new GuiMenuItem(icons.RenderTopsOn, StringList.get("tooltip_render_tops"), game.onButtonRenderTops));
			mMainMenu.addItem(new GuiMenuItem(icons.Slower, StringList.get("tooltip_slower"), game.onButtonSlower));
			mMainMenu.addItem(new GuiMenuItem(icons.Faster, StringList.get("tooltip_faster"), game.onButtonFaster));
			mMainMenu.addItem(mQuickSaveItem);
			mMainMenu.addItem(new GuiMenuItem(icons.Grids, StringList.get("tooltip_grids"), game.toggleWindow<GuiGridWindow>));
			mMainMenu.addItem(new GuiMenuItem(icons.Help, StringList.get("tooltip_help"), game.onHelp));
			mMainMenu.addItem(new GuiMenuItem(icons.Menu, StringList.get("tooltip_menu"), game.onGameMenu));

			mBuildMenu = new GuiMenu();
			mBuildMenu.addBackItem(new GuiMenuItem(icons.Back, StringList.get("back"), onMainMenu));
			foreach (ModuleType moduleType in TypeList<ModuleType, ModuleTypeList>.get())
			{
				mBuildMenu.addItem(new GuiMenuItem(moduleType.getIcon(), moduleType.getName(), game.onButtonBuildModule, moduleType));
			}

			mCurrentMenu = mMainMenu;
		}

		public GuiMenu getCurrentMenu()
		{
			return mCurrentMenu;
		}

		public void setMainMenu()
		{
			mCurrentMenu = mMainMenu;
		}

		public void setBuildMenu()
		{
			mCurrentMenu = mBuildMenu;
		}

		public void setActionMenu()
		{
			throw new System.NotImplementedException("selection");
		}

		public void setEditMenu(Module module)
		{
			throw new System.NotImplementedException("production");
		}

		public void setMenuNone()
		{
			mCurrentMenu = null;
		}

		public void setSetSaveGameAllowed(bool allowed)
		{
			mQuickSaveItem.setEnabled(allowed);
		}

		private void onBuildMenu(object parameter)
		{
			setBuildMenu();
		}

		private void onMainMenu(object parameter)
		{
			setMainMenu();
		}
	}
}
