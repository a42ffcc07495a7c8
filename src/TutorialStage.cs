/*
 * One tutorial stage, with its text and a list of tasks. The stage name builds string keys for
 * numbered messages, the title and post text. processMessage highlights module, component,
 * resource and specialization names, plus two fixed phrases, in that text. update advances the
 * tasks in list order, telling each one whether every earlier task is done or waiting.
 * getMessageTask turns task states into a numbered status list, or into a hint while the stage is
 * waiting.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Planetbase
{
    public class TutorialStage
    {
        /// <summary>
        /// Each flag is a distinct bit, so flags can be OR-ed into one int.
        /// </summary>
        public const int FlagRequiresCameraMovement = 1 << 0;
        public const int FlagRequiresCameraRotation = 1 << 1;
        public const int FlagRequiresConnection = 1 << 2;
        public const int FlagRequiresRecycleColonyShip = 1 << 3;

        private Texture2D mIcon;
        private string mName;
        private string mMessage;
        private List<TutorialTask> mTasks = new List<TutorialTask>();

        public TutorialStage(string name, Texture2D icon = null)
        {
            mName = name;
            mIcon = icon;
        }

        /// <summary>
        /// With name "intro" and i 2 the key is "tutorial_intro_2". A missing key gives null
        /// instead of text.
        /// </summary>
        public string getMessage(int i)
        {
            string message = "tutorial_" + mName + "_" + i;

            return StringList.exists(message) ? processMessage(StringList.get(message)) : null;
        }

        private string processMessage(string message)
        {
            // The split is taken once from the unhighlighted text and reused for every
            // smartHighlight call below.
            string[] words = message.Split(Util.Separators);

            int count = TypeList<ModuleType, ModuleTypeList>.getCount();
            for (int i = 0; i < count; ++i)
            {
                string moduleTypeName = TypeList<ModuleType, ModuleTypeList>.get()[i].getName();

                Util.smartHighlight(ref message, words, moduleTypeName);
            }

            count = TypeList<ComponentType, ComponentTypeList>.getCount();
            for (int i = 0; i < count; ++i)
            {
                string componentTypeName = TypeList<ComponentType, ComponentTypeList>.get()[i].getName();

                Util.smartHighlight(ref message, words, componentTypeName);
            }

            count = TypeList<ResourceType, ResourceTypeList>.getCount();
            for (int i = 0; i < count; ++i)
            {
                string resourceName = TypeList<ResourceType, ResourceTypeList>.get()[i].getName();

                Util.smartHighlight(ref message, words, resourceName);
            }

            count = TypeList<Specialization, SpecializationList>.getCount();
            for (int i = 0; i < count; ++i)
            {
                string specializationName = TypeList<Specialization, SpecializationList>.get()[i].getName();

                Util.smartHighlight(ref message, words, specializationName);
            }

            // The colony ship and render-tops strings are highlighted only when the message
            // contains them. The type names above are passed in unconditionally.
            string colonyShip = StringList.get("colony_ship");
            if (message.Contains(colonyShip))
            {
                Util.smartHighlight(ref message, words, colonyShip);
            }

            string rendersTops = StringList.get("tooltip_render_tops");
            if (message.Contains(rendersTops))
            {
                Util.smartHighlight(ref message, words, rendersTops);
            }

            return message;
        }

        public string getMessageTitle()
        {
            return StringList.get("tutorial_" + mName + "_title");
        }

        public string getMessageTask()
        {
            // While the stage is waiting, a hint replaces the task status lines.
            if (!anyTasksWaiting())
            {
                int taskCount = mTasks.Count;
                if (taskCount > 0)
                {
                    string taskMessage = string.Empty;

                    for (int i = 0; i < taskCount; ++i)
                    {
                        // Lines are numbered only when there is more than one task. Two tasks give
                        // "1. … - done" and "2. … - pending" on separate lines.
                        if (taskCount > 1)
                        {
                            taskMessage += (i + 1) + ". ";
                        }

                        taskMessage += mTasks[i].getString();

                        if (mTasks[i].isDone())
                        {
                            string doneString = StringList.get("tutorial_done");

                            taskMessage += " - " + doneString;
                            // Done uses the default highlight colour; waiting and pending use the
                            // low and very low UI colours.
                            taskMessage = Util.highlightText(taskMessage, doneString);
                        }
                        else if (mTasks[i].isWaiting())
                        {
                            string waitingString = StringList.get("tutorial_waiting");

                            taskMessage += " - " + waitingString;
                            taskMessage = Util.highlightText(taskMessage, waitingString, GuiStyles.UiColorLowHex);
                        }
                        else
                        {
                            string pendingString = StringList.get("tutorial_pending");

                            taskMessage += " - " + pendingString;
                            taskMessage = Util.highlightText(taskMessage, pendingString, GuiStyles.UiColorVeryLowHex);
                        }

                        if (i < taskCount - 1)
                        {
                            taskMessage += '\n';
                        }
                    }

                    // Name highlighting runs after the status words have been coloured.
                    return processMessage(taskMessage);
                }
            }
            else
            {
                // @note Singleton.
                if (TimeManager.getInstance().getTimeScale() <= 1.0f)
                {
                    // At normal speed or slower the hint asks for more speed. Above 1 it reports
                    // waiting for construction.
                    return StringList.get("tutorial_increase_speed");
                }

                return StringList.get("tutorial_waiting_for_construction");
            }

            // Reached only when there are no tasks.
            return null;
        }

        /// <summary>
        /// True only when some task is waiting and every other task is done. So [done, waiting]
        /// gives true, [waiting, pending] gives false, and an empty list gives false.
        /// </summary>
        public bool anyTasksWaiting()
        {
            bool anyWaiting = false;
            bool nonePending = true;
            if (mTasks.Count == 0)
            {
                return false;
            }

            for (int i = 0; i < mTasks.Count; ++i)
            {
                if (mTasks[i].isWaiting())
                {
                    anyWaiting = true;
                }
                else if (!mTasks[i].isDone())
                {
                    nonePending = false;
                }
            }

            return anyWaiting && nonePending;
        }

        public string getMessagePost()
        {
            string message = "tutorial_" + mName + "_post";

            return StringList.exists(message) ? processMessage(StringList.get(message)) : null;
        }

        /// <summary>
        /// An empty task list counts as done.
        /// </summary>
        public bool isDone()
        {
            int taskCount = mTasks.Count;

            for (int i = 0; i < taskCount; ++i)
            {
                if (!mTasks[i].isDone())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Unfinished tasks are updated in order, each told whether all earlier tasks are done or
        /// waiting. With [done, pending, pending], the second task gets true; the third gets false
        /// unless the second became done or waiting during this same call. Returns true if any
        /// task's update did.
        /// </summary>
        public bool update()
        {
            bool anyDone = false;
            bool allEarlierDoneOrWaiting = true;
            int taskCount = mTasks.Count;

            for (int i = 0; i < taskCount; ++i)
            {
                TutorialTask task = mTasks[i];

                if (!task.isDone())
                {
                    if (task.update(allEarlierDoneOrWaiting))
                    {
                        anyDone = true;
                    }
                }

                // Checked after the update, so a task finished in this pass does not block later
                // tasks.
                if (!task.isDone() &&
                    !task.isWaiting())
                {
                    allEarlierDoneOrWaiting = false;
                }
            }

            return anyDone;
        }

        public Texture2D getIcon()
        {
            return mIcon;
        }

        /// <summary>
        /// The order tasks are added sets the sequencing that update and anyTasksWaiting apply.
        /// </summary>
        public void addTask(TutorialTask tutorialTask)
        {
            mTasks.Add(tutorialTask);
        }

        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        public List<TutorialTask> getTasks()
        {
            return mTasks;
        }
    }
}
