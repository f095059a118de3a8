/*
 * Returns the object as a RangeControlHtmlElement, or null when it has another type.
 */
using Seldevel.ScriptedDOMPage;


namespace IxdaRex
{
	internal sealed class DeviceProvider
	{
		internal static RangeControlHtmlElement ReduceMethod(object keywordsList)
		{
			return keywordsList as RangeControlHtmlElement;
		}
	}
}
