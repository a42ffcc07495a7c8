/*
 * Sends a character that is fit for critical work and is carrying an untraded resource to put it
 * away. A storage component that takes that resource type is tried first, then a slot in a storage
 * module. Returns false when neither is found.
 */
namespace Planetbase
{
	public class AiRuleGoStoreLoadedResources : AiRule
	{
		public AiRuleGoStoreLoadedResources()
		{
		}

		public override bool update(Character character)
		{
			if(character.isFitForCriticalWork())
			{
				Resource resource = character.getLoadedResource();
				if(resource != null && !resource.isTraded())
				{
					ConstructionComponent storage = ConstructionComponent.findStorage(character, resource.getResourceType());
					if(storage != null)
					{
						return goTarget(character, storage);
					}

					// Fallback: the module chooses a slot from the character's current position.
					Module module = Module.findStorage(character);
					if(module != null)
					{
						StorageSlot slot = module.findStorageSlot(character.getPosition());
						if(slot != null)
						{
							return goTarget(character, new Target(module, slot.getPosition()));
						}
					}
				}
			}
			return false;
		}
	}
}
