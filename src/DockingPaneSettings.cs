/*
 * Casts an object to ActivatorCollection, throwing InvalidCastException on incompatible types.
 */
namespace IxdaRex
{
	internal sealed class DockingPaneSettings
	{
		internal static ActivatorCollection ReduceMethod(object keywordsList)
		{
			return (ActivatorCollection)keywordsList;
		}
	}
}
