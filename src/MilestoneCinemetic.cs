/*
 * The camera sequence that celebrates a milestone reached.
 */
namespace Planetbase
{
	public class MilestoneCinemetic : Cinematic
	{
		private Milestone mMilestone;
		private bool mRenderTops;

		public MilestoneCinemetic(Milestone milestone, bool renderTops)
		{
			mMilestone = milestone;
			mRenderTops = renderTops;
		}
	}
}
