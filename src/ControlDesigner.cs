/*
 * Allocates a zero-filled uint array of the given length; a negative length throws.
 */
namespace IxdaRex
{
	internal sealed class ControlDesigner
	{
		internal static uint[] ReduceMethod(int keywordsList)
		{
			return new uint[keywordsList];
		}
	}
}
