/*
 * Returns the object as a DynamicLexer, or null when it has another type.
 */
using ActiproSoftware.Text.Lexing.Implementation;

namespace IxdaRex
{
	internal sealed class DialogScopeDeviceStream
	{
		internal static DynamicLexer ReduceMethod(object keywordsList)
		{
			return keywordsList as DynamicLexer;
		}
	}
}
