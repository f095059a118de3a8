/*
 * Allocates a zero-filled float array of the given length; a negative length throws.
 */
namespace IxdaRex
{
	internal sealed class ContextLoader
	{
		internal static float[] ReduceMethod(int keywordsList)
		{
			return new float[keywordsList];
		}
	}
}
