using System.Collections.Generic;
using System.Linq;

namespace IxdaRex
{
	public static class ImageToken
	{
		public static T ReduceMethod<T>(this IEnumerable<QueueAttribute> items)
			where T : QueueAttribute
		{
			// Returns the first item of type T, or null when none matches or the list is empty.
			var match = items.OfType<T>().FirstOrDefault();

			return match;
		}
	}
}
