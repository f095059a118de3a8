/*
 * Converts a float to a JToken through Json.NET's implicit conversion, producing a float JValue.
 */
using Newtonsoft.Json.Linq;

namespace IxdaRex
{
	internal sealed class DomainEventArgs
	{
		internal static JToken ReduceMethod(float keywordsList)
		{
			return keywordsList;
		}
	}
}
