/*
 * Returns the object as a ProjectInvoker, or null for other types.
 */
namespace IxdaRex
{
	internal sealed class DeploymentSet
	{
		internal static ProjectInvoker ReduceMethod(object keywordsList)
		{
			return keywordsList as ProjectInvoker;
		}
	}
}
