/*
 * A list that holds each item at most once, handed out live through get.
 */
using System.Collections.Generic;

namespace Planetbase
{
	public class ListWrapper<T>
	{
		private List<T> mList = new List<T>();

		public void add(T item)
		{
			if (!mList.Contains(item))
			{
				mList.Add(item);
			}
		}

		public void remove(T item)
		{
			mList.Remove(item);
		}

		public bool contains(T item)
		{
			return mList.Contains(item);
		}

		public List<T> get()
		{
			return mList;
		}
	}
}
