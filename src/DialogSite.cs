/*
 * Returns the object as CollectorSettings, or null for other types.
 */
using Seldevel.Controller;

namespace IxdaRex
{
	internal sealed class DialogSite
	{
		internal static CollectorSettings ReduceMethod(object keywordsList)
		{
			return keywordsList as CollectorSettings;
		}
	}
}
