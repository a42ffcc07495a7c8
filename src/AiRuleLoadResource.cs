/*
 * Picks up the character's target resource when the character is empty-handed and the resource
 * lies loaded or in storage. The resource is taken out of its container first if embedded, and the
 * character then idles at once.
 */
namespace Planetbase
{
	public class AiRuleLoadResource : AiTargetRule
	{
		public AiRuleLoadResource()
		{
		}

		public override bool update( Character character )
		{
			Resource resource = character.getTargetResource();
			if( resource != null && ! resource.isDestroyed() && ! character.isLoaded() )
			{
				// Resources in any other state are left alone and the rule reports it did not act.
				if( resource.getState() == Resource.State.Loaded || resource.getState() == Resource.State.Stored )
				{
					// Unembed the resource here because the creation of the InteractionLoad is
					// delayed until the character is in position to load the resource, and unembedding
					// now would break the code waiting for the character to dock with the module.
					if( resource.isEmbedded() )
					{
						resource.getContainer().extract( resource );
					}

					character.loadResource( resource );
					character.setIdle( null, CharacterAnimation.PlayMode.Immediate );
					return true;
				}
			}

			return false;
		}
	}
}
