/*
 * Converts a double to a JToken through Json.NET's implicit conversion, producing a float JValue.
 */
using Newtonsoft.Json.Linq;

namespace IxdaRex
{
	internal sealed class DiskList
	{
		internal static JToken ReduceMethod(double keywordsList)
		{
			return keywordsList;
		}
	}
}
