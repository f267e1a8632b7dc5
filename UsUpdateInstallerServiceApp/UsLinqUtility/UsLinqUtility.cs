using System;
using System.Collections.Generic;
using System.Linq;

namespace UsLinqUtility
{
	public static class UsLinqExtensions
	{
		/// <summary>
		/// Elementi di first che non hanno in second un elemento uguale secondo equals.
		/// </summary>
		public static IEnumerable<T> Except<T>(this IEnumerable<T> first, IEnumerable<T> second, Func<T, T, bool> equals)
		{
			return first.Where(x => !second.Any(y => equals(x, y)));
		}
	}
}
