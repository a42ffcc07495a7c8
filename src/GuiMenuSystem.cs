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
		private GuiMenu mActionMenu;
		private GameStateGame mGame;
		private GuiMenu mCurrentMenu;
		private GuiMenuItem mQuickSaveItem;
		private GuiMenuItem mRenderTopsItem;

		public void init(GameStateGame game)
		{
			IconContainer icons = ResourceList.StaticIcons;
			mGame = game;

			mQuickSaveItem = new GuiMenuItem(icons.Quicksave, StringList.get("tooltip_quicksave"), game.onQuickSave);
			mQuickSaveItem.setEnabled(!game.inTutorial());

			mMainMenu = new GuiMenu();
			mMainMenu.addItem(new GuiMenuItem(icons.Build, StringList.get("tooltip_build"), onBuildMenu));
			mRenderTopsItem = new GuiMenuItem(icons.RenderTopsOn, StringList.get("tooltip_render_tops"), onRenderTops);
			mMainMenu.addItem(mRenderTopsItem);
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

		// What the selection allows: lock and high priority for constructions, edit, and recycle (shown
		// disabled when not possible now). Lock and edit wait for the selection to be reachable.
		public void setActionMenu()
		{
			Selectable selected = Selection.getSelected();
			if (selected == null)
			{
				setMainMenu();
				return;
			}
			IconContainer icons = ResourceList.StaticIcons;
			mActionMenu = new GuiMenu();

			bool buttonLock;
			if (selected.isLockable(out buttonLock))
			{
				addActionItem(new GuiMenuItem(buttonLock ? icons.Lock : icons.Unlock, StringList.get(buttonLock ? "tooltip_lock" : "tooltip_unlock"), onLock, buttonLock), selected.isActionMenuEnabled());
			}
			Construction construction = selected as Construction;
			if (construction != null)
			{
				bool highPriority = !construction.isHighPriority();
				addActionItem(new GuiMenuItem(highPriority ? icons.PriorityUp : icons.PriorityDown, StringList.get(highPriority ? "tooltip_high_priority" : "tooltip_normal_priority"), onHighPriority, highPriority), true);
			}
			if (selected.isEditable())
			{
				addActionItem(new GuiMenuItem(icons.Edit, StringList.get("tooltip_edit"), mGame.onButtonEdit), selected.isActionMenuEnabled());
			}
			bool recycleEnabled;
			if (Selection.isDeleteable(out recycleEnabled))
			{
				addActionItem(new GuiMenuItem(icons.Recycle, StringList.get("tooltip_recycle"), mGame.onButtonRecycle), recycleEnabled);
			}
			mCurrentMenu = mActionMenu;
		}

		// The roofs item shows whether the roofs are on
		private void onRenderTops(object parameter)
		{
			mGame.onButtonRenderTops(parameter);
			mRenderTopsItem.setIcon(mGame.shouldRenderTops() ? ResourceList.StaticIcons.RenderTopsOn : ResourceList.StaticIcons.RenderTopsOff);
		}

		private void addActionItem(GuiMenuItem item, bool enabled)
		{
			item.setEnabled(enabled);
			mActionMenu.addItem(item);
		}

		private void onLock(object parameter)
		{
			Selection.getSelectedConstruction().setLocked((bool)parameter);
			setActionMenu();
		}

		private void onHighPriority(object parameter)
		{
			Selection.getSelectedConstruction().setHighPriority((bool)parameter);
			setActionMenu();
		}

		// Back ends the editing; one item per component type the module takes starts its placement
		public void setEditMenu(Module module)
		{
			GuiMenu editMenu = new GuiMenu();
			editMenu.addBackItem(new GuiMenuItem(ResourceList.StaticIcons.Back, StringList.get("back"), mGame.onButtonCancelEdit));
			foreach (ComponentType componentType in module.getModuleType().getComponentTypes(module.getSizeIndex()))
			{
				editMenu.addItem(new GuiMenuItem(componentType.getIcon(), componentType.getName(), mGame.onButtonPlaceComponent, componentType));
			}
			mCurrentMenu = editMenu;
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
