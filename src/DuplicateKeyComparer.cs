/*
 * Orders keys like their own comparison but never reports two keys equal, so that a sorted list
 * can hold several entries with the same key (an equal key goes after the existing ones).
 */
using System;
using System.Collections.Generic;

namespace Planetbase
{
	public class DuplicateKeyComparer<T> : IComparer<T> where T : IComparable
	{
		public int Compare(T x, T y)
		{
			int result = x.CompareTo(y);
			return result == 0 ? 1 : result;
		}
	}
}
