/*
 * Holds an ordered list of tutorial stages that subclasses fill. getStages returns the live list,
 * not a copy.
 */
using System.Collections.Generic;

namespace Planetbase
{
    public class Tutorial
    {
        protected List<TutorialStage> mStages = new List<TutorialStage>();

        public List<TutorialStage> getStages()
        {
            return mStages;
        }
    }
}
