/*
 * Registers one instance of each component type.
 */
namespace Planetbase
{
	public class ComponentTypeList : TypeList<ComponentType, ComponentTypeList>
	{
		/// <summary>
		/// Building this list loads the prefab and icon of each listed type, which ComponentType's
		/// constructor finds through that type's class name.
		/// </summary>
		public ComponentTypeList()
		{
			add(new Bed());
			add(new Table());
			add(new WaterDispenser());
			add(new Couch());
			add(new MedicalBed());
			add(new BotRepairStation());
			add(new VegetablePad());
			add(new MedicinalPad());
			add(new MealMaker());
			add(new Processor());
		}
	}
}
