/*
 * Casts an object to PaneSerializer, throwing InvalidCastException on incompatible types.
 */
namespace IxdaRex
{
	internal sealed class DeploymentStream
	{
		internal static PaneSerializer ReduceMethod(object keywordsList)
		{
			return (PaneSerializer)keywordsList;
		}
	}
}
