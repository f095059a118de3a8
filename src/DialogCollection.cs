/*
 * Resets a LineLoader variable passed by reference to its type's default value.
 */
namespace IxdaRex
{
	internal sealed class DialogCollection
	{
		internal static void ReduceMethod(ref LineLoader keywordsList)
		{
			keywordsList = default(LineLoader);
		}
	}
}
