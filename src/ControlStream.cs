/*
 * Casts an object to EditorTree, throwing InvalidCastException on incompatible types.
 */
namespace IxdaRex
{
	internal sealed class ControlStream
	{
		internal static EditorTree ReduceMethod(object keywordsList)
		{
			return (EditorTree)keywordsList;
		}
	}
}
