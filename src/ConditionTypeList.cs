/*
 * Registers one instance of each condition type.
 */
namespace Planetbase
{
	public class ConditionTypeList : TypeList<ConditionType, ConditionTypeList>
	{
		public ConditionTypeList()
		{
			add(new ConditionTraumaInjuries());
		}
	}
}
