/*
 * Registry of one instance per subclass of T: the list L registers its items in its constructor,
 * created once on first use. Items are found by class, or by class name as saves store them.
 */
using System.Collections.Generic;

namespace Planetbase
{
	public class TypeList<T, L> where L : TypeList<T, L>, new()
	{
		private static L mInstance;

		private List<T> mItems = new List<T>();

		private static L getInstance()
		{
			if (mInstance == null)
			{
				mInstance = new L();
			}
			return mInstance;
		}

		public static List<T> get()
		{
			return getInstance().mItems;
		}

		public static int getCount()
		{
			return get().Count;
		}

		public static T find(string className)
		{
			foreach (T item in get())
			{
				if (item.GetType().Name == className)
				{
					return item;
				}
			}
			return default(T);
		}

		public static U find<U>()
		{
			foreach (T item in get())
			{
				if (item.GetType() == typeof(U))
				{
					return (U)(object)item;
				}
			}
			return default(U);
		}

		protected void add(T item)
		{
			mItems.Add(item);
		}
	}
}
