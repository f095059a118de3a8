/*
 * Casts an object to IComment, throwing InvalidCastException when the object doesn't implement it.
 */
using Seldevel.Model;

namespace IxdaRex
{
	internal sealed class ControlInfo
	{
		internal static IComment ReduceMethod(object keywordsList)
		{
			return (IComment)keywordsList;
		}
	}
}
