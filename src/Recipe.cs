/*
 * A meal recipe of a cooking component: the ingredient subtypes it uses up (one meal is made per
 * ingredient; a first ingredient of Generic means the component's plain inputs) and the meal made.
 */
namespace Planetbase
{
	public class Recipe
	{
		private ResourceSubtype[] mIngredients;
		private ResourceSubtype mMeal;

		public Recipe(ResourceSubtype meal, params ResourceSubtype[] ingredients)
		{
			mMeal = meal;
			mIngredients = ingredients;
		}

		public ResourceSubtype[] getIngredients()
		{
			return mIngredients;
		}

		public ResourceSubtype getMeal()
		{
			return mMeal;
		}
	}
}
