/*
 * Casts an object to NetworkAttribute, throwing InvalidCastException on incompatible types.
 */
namespace IxdaRex
{
	internal sealed class DeploymentEditor
	{
		internal static NetworkAttribute ReduceMethod(object keywordsList)
		{
			return (NetworkAttribute)keywordsList;
		}
	}
}
