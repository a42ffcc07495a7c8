/*
 * Base of the interactions whose selectable is a Buildable: building it and repairing it. The
 * character counts as a targeter of the buildable while it works on it (Buildable.tick gives a
 * site that nobody works on back to the builders).
 */
namespace Planetbase
{
	public abstract class InteractionBuildable : Interaction
	{
		protected override void postInit()
		{
			base.postInit();
			mSelectable.addTargeter(mCharacter);
		}

		public override void destroy()
		{
			mSelectable.removeTargeter(mCharacter);
			base.destroy();
		}
	}
}
