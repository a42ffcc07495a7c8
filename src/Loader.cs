/*
 * Runs a loading job in stages spread over frames: each call runs the current stage, which answers
 * true once it is done and the next one may start. A stage may itself run a nested loader.
 */
using System.Collections.Generic;

namespace Planetbase
{
	public class Loader
	{
		public delegate bool Stage();

		private List<Stage> mStages = new List<Stage>();
		private int mCurrentStage;

		public void addStage(Stage stage)
		{
			mStages.Add(stage);
		}

		// True once the last stage has completed.
		public bool runStage()
		{
			if (mCurrentStage < mStages.Count && mStages[mCurrentStage]())
			{
				mCurrentStage++;
			}
			return mCurrentStage >= mStages.Count;
		}
	}
}
