/*
 * Shows the load-game screen: a scrollable list of saves read by SaveData.loadAll, where each row
 * has a screenshot, a description button that hands the save to GameManager for loading, and a
 * delete button. Pressing delete stores the chosen save and replaces the whole list with a
 * confirmation window. onDeleteSave or onWindowCancel then clears that window; a delete also
 * reloads the list and resets scrolling. mRightOffset is added to every horizontal position, and
 * TitleScene adjusts it each update, so the panel slides sideways.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace Planetbase
{	
	public class GameStateLoadGame : GameState
	{
		private GuiRenderer mGuiRenderer = new GuiRenderer();
		/// <summary>
		/// Starts at a quarter of the screen width and is changed by reference in update. Example
		/// on a 1920x1080 screen: itemWidth is 756, so leftMargin starts at 1843.2 - 756 + 480 =
		/// 1567.2.
		/// </summary>
		private float mRightOffset;

		/// <summary>
		/// While this is non-null, onGui draws only this window. Both callbacks set it back to
		/// null.
		/// </summary>
		private GuiConfirmWindow mConfirmWindow;
		
		/// <summary>
		/// Set together with mConfirmWindow in renderSaveData and read only by onDeleteSave.
		/// </summary>
		private SaveData mSaveToDelete;
		private Vector2 mScrollPosition;
		private List<SaveData> mSaveData;

		public GameStateLoadGame()
		{
			mRightOffset = Screen.width * 0.25f;

			mSaveData = SaveData.loadAll();
			mScrollPosition = new Vector2(0, 0);
		}

		public override void destroy()
		{
		}

		public override void onGui()
		{
			// While Space is held, nothing of this screen is drawn for that frame.
			if (Input.GetKey(KeyCode.Space))
			{
				return;
			}

			if (mConfirmWindow != null)
			{
				mGuiRenderer.renderWindow(mConfirmWindow, null);
			}
			else
			{
				float iconMargin = GuiStyles.getIconMargin();
				float itemHeight = Screen.height * 0.1f;
				float itemWidth = itemHeight * 7;
				float leftMargin = Screen.width * 0.96f - itemWidth + mRightOffset;
				float topMargin = Screen.height * 0.21f;

				// The viewport holds five rows, while the content rect grows with the save count,
				// so scrolling only appears with more than five saves.
				Rect listRect = new Rect(leftMargin, topMargin, itemWidth, (itemHeight + iconMargin) * 5);
				Rect listContentRect = new Rect(leftMargin, topMargin, itemWidth, (itemHeight + iconMargin) * mSaveData.Count);
				
				string titleText = StringList.get("load_game");
				GUIStyle titleStyle = mGuiRenderer.getLabelStyle(FontSize.Huge, FontStyle.Normal, TextAnchor.MiddleCenter, FontType.Title);
				GUI.Label(new Rect(leftMargin, Screen.height * 0.06f, itemWidth, Screen.height * 0.2f), titleText, titleStyle);
				
				TitleTextures titleTextures = ResourceList.getInstance().Title;
				Texture2D backgroundTexture = titleTextures.BackgroundLoadRight;
				// The background is scaled as if its pixel height were authored for a 1080-line
				// screen, keeps its aspect ratio and is centred vertically.
				float backgroundHeight = Screen.height * backgroundTexture.height / 1080f;
				float backgroundWidth = backgroundHeight * backgroundTexture.width / backgroundTexture.height;
				GUI.DrawTexture(new Rect(Screen.width - backgroundWidth + mRightOffset, (Screen.height - backgroundHeight) * 0.5f, backgroundWidth, backgroundHeight), backgroundTexture);
				
				// Widened after listContentRect was built, so the viewport is 5% wider than its
				// content.
				listRect.width *= 1.05f;
				mScrollPosition = GUI.BeginScrollView(listRect, mScrollPosition, listContentRect);

				GUIStyle buttonStyle = GuiStyles.getInstance().getExtraButtonStyle(FontSize.Large, 6f);
				for (int i = 0, itemCount = mSaveData.Count; i < itemCount; ++i)
				{
					SaveData saveData = mSaveData[i];
					
					// Only rows overlapping the scrolled viewport are drawn. topMargin still
					// advances for every row, so row positions stay correct when rows are skipped.
					if (topMargin + itemHeight > listRect.y + mScrollPosition.y && topMargin < listRect.y + listRect.height + mScrollPosition.y)
					{
						if (renderSaveData(new Rect(leftMargin + iconMargin, topMargin, listContentRect.width - iconMargin * 2, itemHeight), saveData, buttonStyle))
						{
							GameManager.getInstance().setGameStateGameLoad(saveData.getPath(), saveData.getPlanetIndex());
						}
					}
					
					topMargin += itemHeight + iconMargin;
				}
				
				GUI.EndScrollView();
				
				if (mGuiRenderer.renderBackButton(new Vector2(leftMargin + itemWidth * 0.5f, Screen.height * 0.82f)))
				{
					GameManager.getInstance().setGameStateTitle();
				}
			}
		}

		/// <summary>
		/// Lays out one row: a screenshot on the left 1.5 times the icon size wide, the description
		/// button in the middle, and a square delete button on the right at half the icon size,
		/// centred vertically. It returns true only for the description button; a delete click
		/// opens the confirmation window instead.
		/// </summary>
		private bool renderSaveData(Rect rect, SaveData saveData, GUIStyle buttonStyle)
		{
			float iconMargin = GuiStyles.getIconMargin() * 0.25f;
			float iconSize = rect.height - iconMargin * 2;
			float screenshotWidth = iconSize * 1.5f;
			float deleteSize = iconSize * 0.5f;
			
			Rect buttonRect = rect;
			buttonRect.width -= deleteSize + iconMargin * 6 + screenshotWidth;
			buttonRect.x += screenshotWidth + iconMargin * 3;
			buttonRect.y += iconMargin * 3;
			buttonRect.height -= iconMargin * 6;

			bool clicked = false;
			
			// Invalid saves get a disabled description button. GUI.enabled is restored before the
			// delete button is drawn, so invalid saves can still be deleted.
			GUI.enabled = saveData.isValid();
			clicked = mGuiRenderer.renderButton(buttonRect, saveData.getDescription());
			GUI.enabled = true;
		
			Rect screenshotRect = new Rect(rect.x + iconMargin, rect.y + iconMargin, screenshotWidth, iconSize);
			Texture2D screenshotTexture = saveData.getScreenshot();
			if (screenshotTexture != null)
			{
				GUI.DrawTexture(screenshotRect, saveData.getScreenshot());
			}

			Rect deleteRect = new Rect(rect.x + rect.width - deleteSize - iconMargin, rect.y + (rect.height - deleteSize) * 0.5f, deleteSize, deleteSize);
			if (mGuiRenderer.renderButton(deleteRect, ResourceList.StaticIcons.Cancel))
			{
				mSaveToDelete = saveData;
				// The prompt shows the save's file name without its extension.
				mConfirmWindow = new GuiConfirmWindow(StringList.get("confirm_save_delete", Path.GetFileNameWithoutExtension(saveData.getName())), onDeleteSave);
				mConfirmWindow.setOnCancelCallback(onWindowCancel);
			}

			return clicked;
		}

		public void onWindowCancel(System.Object parameter)
		{
			mSaveToDelete = null;
			mConfirmWindow = null;
		}

		/// <summary>
		/// Relies on mSaveToDelete having been set by renderSaveData. The list is reloaded from
		/// storage and scrolling is reset because the number of rows has changed.
		/// </summary>
		public void onDeleteSave(System.Object parameter)
		{
			mSaveToDelete.delete();
			mSaveToDelete = null;
			mConfirmWindow = null;
			
			mSaveData = SaveData.loadAll();
			mScrollPosition = new Vector2(0, 0);
		}
		
		public override bool isTitleState()
		{
			return true;
		}
		
		public override void update(float timeStep)
		{
			base.update(timeStep);
			
			TitleScene titleScene = Singleton<TitleScene>.getInstance();
			// updateOffset writes back into mRightOffset, and onGui uses the new value on its next
			// pass.
			titleScene.updateOffset(ref mRightOffset);
		}
	}
}
