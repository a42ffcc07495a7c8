/*
 * The start object that the engine creates from the scene: holds the current GameState and drives
 * it. A new state is loaded step by step (load() until it answers true, for at least its loading
 * wait time) behind the loading screen if it asks for one, then updated each frame and fixed step,
 * drawn in OnGUI (faded in if it asks for that), and destroyed on a switch.
 */
using UnityEngine;

namespace Planetbase
{
	public class GameManager : MonoBehaviour
	{
		private const float FadeInTime = 1.0f;

		private static GameManager mInstance;

		private GameState mGameState;
		private GameState mNextGameState;
		private bool mLoadDone;
		private bool mStarted;
		private float mLoadingTime;
		private int mFrameIndex;
		private float mFadeTime;
		private GuiRenderer mGuiRenderer = new GuiRenderer();

		public static GameManager getInstance()
		{
			return mInstance;
		}

		public GameState getGameState()
		{
			return mGameState;
		}

		private void Awake()
		{
			mInstance = this;
		}

		private void Start()
		{
			setGameStateTitle();
		}

		public void setGameStateTitle()
		{
			mNextGameState = new GameStateTitle();
		}

		public void setGameStateLocationSelection()
		{
			mNextGameState = new GameStateLocationSelection();
		}

		public void setGameStateLoadGame()
		{
			mNextGameState = new GameStateLoadGame();
		}

		public void setGameStateGameNew(int seed, int planetIndex)
		{
			mNextGameState = new GameStateGame(seed, planetIndex, false);
		}

		public void setGameStateGameTutorial()
		{
			mNextGameState = new GameStateGame(Random.Range(0, int.MaxValue), 0, true);
		}

		public void setGameStateGameLoad(string path, int planetIndex)
		{
			mNextGameState = new GameStateGame(path, planetIndex);
		}

		private void switchGameState()
		{
			if (mGameState != null)
			{
				mGameState.destroy();
			}
			mGameState = mNextGameState;
			mNextGameState = null;
			mLoadDone = false;
			mStarted = false;
			mLoadingTime = 0f;
		}

		private void FixedUpdate()
		{
			if (mStarted)
			{
				mGameState.fixedUpdate(Time.fixedDeltaTime, mFrameIndex++);
			}
		}

		private void Update()
		{
			if (mNextGameState != null)
			{
				switchGameState();
			}

			if (mStarted)
			{
				mFadeTime -= Time.deltaTime;
				mGameState.update(Time.deltaTime);
				if (!mGameState.isCameraFixed())
				{
					CameraManager.getInstance().update(Time.deltaTime);
				}
				Singleton<ParticleManager>.getInstance().update(Time.deltaTime);
				return;
			}

			mLoadingTime += Time.deltaTime;
			if (!mLoadDone)
			{
				mLoadDone = mGameState.load();
			}
			if (mLoadDone && mLoadingTime >= mGameState.getLoadingWaitTime())
			{
				mStarted = true;
				mFadeTime = mGameState.shouldFadeIn() ? FadeInTime : 0f;
				mGameState.onStartUpdating();
			}
		}

		private void OnGUI()
		{
			if (mStarted)
			{
				mGameState.onGui();
				if (mFadeTime > 0f)
				{
					mGuiRenderer.renderFade(mFadeTime / FadeInTime);
				}
				if (mGameState.isEndOfFramePending())
				{
					mGameState.onEndOfFrame();
				}
			}
			else if (mGameState != null && mGameState.shouldShowLoadingScreen())
			{
				mGuiRenderer.renderFade(1f);
				GUI.Label(new Rect(0f, 0f, Screen.width, Screen.height), StringList.get("loading"), mGuiRenderer.getLabelStyle(FontSize.Huge, FontStyle.Bold, TextAnchor.MiddleCenter, FontType.Title));
			}
		}
	}
}
