/*
 * Casts an object to ReferenceProvider, throwing InvalidCastException on incompatible types.
 */
namespace IxdaRex
{
	internal sealed class DockingPaneOptions
	{
		internal static ReferenceProvider ReduceMethod(object keywordsList)
		{
			return (ReferenceProvider)keywordsList;
		}
	}
}
