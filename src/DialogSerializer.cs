/*
 * Clears a nullable WPF Rect passed by reference, so HasValue becomes false.
 */
using System.Windows;

namespace IxdaRex
{
	internal sealed class DialogSerializer
	{
		internal static void ReduceMethod(ref Rect? keywordsList)
		{
			keywordsList = default(Rect?);
		}
	}
}
