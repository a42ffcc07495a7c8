/*
 * For a character that has carry priority and can work, finds a storage module and a storable
 * resource, and returns whatever goTarget reports for them; otherwise returns false.
 */
namespace Planetbase
{
	public class AiRuleGoLoadResourcesToStore : AiRule
	{
		public AiRuleGoLoadResourcesToStore()
		{
		}

		public override bool update(Character character)
		{
			if(hasCarryPriority(character) && canWork(character))
			{
				Module storage = Module.findStorage(character);
				if(storage != null)
				{
					Resource resource = Resource.findStorable(character);
					if(resource != null)
					{
						return goTarget(character, resource, storage);
					}
				}
			}
			return false;
		}
	}
}
