/*
 * Measures how long a section of code takes, and logs a check or stop that comes later than a
 * frame's budget. The level indents the log line under the timer of the enclosing section.
 */
using System.Diagnostics;

namespace Planetbase
{
	public class PerformanceTimer
	{
		private const double SlowMilliseconds = 20.0;

		private string mName;
		private int mLevel;
		private Stopwatch mStopwatch = new Stopwatch();

		public PerformanceTimer(string name = "", int level = 0)
		{
			mName = name;
			mLevel = level;
		}

		public void start()
		{
			mStopwatch.Restart();
		}

		public void stop()
		{
			mStopwatch.Stop();
			check("stop", mLevel);
		}

		public void check(string message, int level = 0)
		{
			double milliseconds = mStopwatch.Elapsed.TotalMilliseconds;
			if (milliseconds > SlowMilliseconds)
			{
				UnityEngine.Debug.LogWarning(new string(' ', level * 2) + mName + " " + message + ": " + milliseconds.ToString("0.0") + " ms");
			}
		}
	}
}
