/*
 * Runs the tutorial: shows each stage's messages through the message callback, reports the current
 * task through the action callback, and follows the player's actions to advance the stages.
 * It only keeps the menu system at init (the menus are built later).
 */
using GuiDefinitions;
using UnityEngine;

namespace Planetbase
{
	public class TutorialManager
	{
		private GuiMenuSystem mMenuSystem;
		private Callback mOnMessage;
		private Callback mOnAction;

		public void init(GuiMenuSystem menuSystem, Callback onMessage, Callback onAction)
		{
			mMenuSystem = menuSystem;
			mOnMessage = onMessage;
			mOnAction = onAction;
		}

		public void update(float unscaledTimeStep)
		{
			throw new System.NotImplementedException("tutorial");
		}

		public string getTitle()
		{
			throw new System.NotImplementedException("tutorial");
		}

		public string getMessage()
		{
			throw new System.NotImplementedException("tutorial");
		}

		public Texture2D getIcon()
		{
			throw new System.NotImplementedException("tutorial");
		}

		public void onMessageClicked(object parameter)
		{
			throw new System.NotImplementedException("tutorial");
		}

		public void onPlacingModuleStart(ModuleType moduleType)
		{
			throw new System.NotImplementedException("tutorial");
		}

		public void onPlacingModuleEnd()
		{
			throw new System.NotImplementedException("tutorial");
		}

		public void onPlacingModuleUpdate(bool validPosition)
		{
			throw new System.NotImplementedException("tutorial");
		}

		public void onSelectionUpdated()
		{
			throw new System.NotImplementedException("tutorial");
		}

		public void onIncreaseSpeed()
		{
			throw new System.NotImplementedException("tutorial");
		}

		public bool isModuleTypePreset(ModuleType moduleType, out int sizeIndex, out Vector3 position)
		{
			throw new System.NotImplementedException("tutorial");
		}
	}
}
