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
		private Tutorial mTutorial;
		private int mStageIndex;
		private int mMessageIndex;
		private bool mTasksRunning;
		private bool mShowingPost;

		public void init(GuiMenuSystem menuSystem, Callback onMessage, Callback onAction)
		{
			mMenuSystem = menuSystem;
			mOnMessage = onMessage;
			mOnAction = onAction;
		}

		// The tutorial starts on the first update, once the colony ship it places its spots by is there
		public void update(float unscaledTimeStep)
		{
			if (mTutorial == null)
			{
				mTutorial = new TutorialBasics();
				startStage(0);
			}

			updateTasks(false);
		}

		private TutorialStage getStage()
		{
			return mStageIndex < mTutorial.getStages().Count ? mTutorial.getStages()[mStageIndex] : null;
		}

		// After the last stage the tutorial is over
		private void startStage(int stageIndex)
		{
			mStageIndex = stageIndex;
			mMessageIndex = 0;
			mShowingPost = false;

			if (getStage() != null)
			{
				mOnMessage(null);
			}
		}

		// Reports the task line when it changed, or when asked; a finished stage shows its post text, if
		// it has one, before the next stage starts
		private void updateTasks(bool report)
		{
			if (mTasksRunning)
			{
				TutorialStage stage = getStage();

				if (stage.update() || report)
				{
					mOnAction(stage.getMessageTask());
				}

				if (stage.isDone())
				{
					mTasksRunning = false;
					mShowingPost = stage.getMessagePost() != null;

					if (mShowingPost)
					{
						mOnMessage(null);
					}
					else
					{
						startStage(mStageIndex + 1);
					}
				}
			}
		}

		public string getTitle()
		{
			return getStage().getMessageTitle();
		}

		public string getMessage()
		{
			return mShowingPost ? getStage().getMessagePost() : getStage().getMessage(mMessageIndex);
		}

		public Texture2D getIcon()
		{
			return getStage().getIcon();
		}

		// The next numbered message, or the stage's tasks after the last one; the post text leads on to
		// the next stage
		public void onMessageClicked(object parameter)
		{
			if (mShowingPost)
			{
				startStage(mStageIndex + 1);
			}
			else if (getStage().getMessage(++mMessageIndex) != null)
			{
				mOnMessage(null);
			}
			else
			{
				mTasksRunning = true;
				updateTasks(true);
			}
		}

		// Placement snaps only close to the spot, so the camera is brought to look at it
		public void onPlacingModuleStart(ModuleType moduleType)
		{
			int sizeIndex;
			Vector3 position;

			if (isModuleTypePreset(moduleType, out sizeIndex, out position))
			{
				CameraManager.getInstance().scrollToPosition(position);
			}
		}

		// The player's actions check the tasks at once
		public void onPlacingModuleEnd()
		{
			updateTasks(false);
		}

		public void onPlacingModuleUpdate(bool validPosition)
		{
			updateTasks(false);
		}

		public void onSelectionUpdated()
		{
			updateTasks(false);
		}

		// The task line is reported again: while the stage waits it asks for more speed only at normal
		// speed or slower
		public void onIncreaseSpeed()
		{
			updateTasks(true);
		}

		// The current stage's spot and size for a module type it asks to place
		public bool isModuleTypePreset(ModuleType moduleType, out int sizeIndex, out Vector3 position)
		{
			sizeIndex = 0;
			position = Vector3.zero;
			TutorialStage stage = getStage();

			if (stage != null)
			{
				foreach (TutorialTask task in stage.getTasks())
				{
					TutorialTaskPlaceModule placeTask = task as TutorialTaskPlaceModule;

					if (placeTask != null && placeTask.isModuleTypePreset(moduleType, out sizeIndex, out position))
					{
						return true;
					}
				}
			}

			return false;
		}
	}
}
