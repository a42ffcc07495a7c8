/*
 * Registers one instance of each resource type, in the order that gives each its type index, with
 * shortcuts to the common ones.
 */
namespace Planetbase
{
	public class ResourceTypeList : TypeList<ResourceType, ResourceTypeList>
	{
		public static ResourceType MetalInstance { get { return find<Metal>(); } }
		public static ResourceType BioplasticInstance { get { return find<Bioplastic>(); } }
		public static ResourceType MealInstance { get { return find<Meal>(); } }
		public static ResourceType OreInstance { get { return find<Ore>(); } }

		public ResourceTypeList()
		{
			add(new Metal());
			add(new Bioplastic());
			add(new Meal());
			add(new Ore());
			add(new Vegetables());
			add(new Spares());
			add(new MedicalSupplies());
			add(new Gun());
		}
	}
}
