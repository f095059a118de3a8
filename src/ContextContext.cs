/*
 * Clears a nullable RegistryValueKind passed by reference, so HasValue becomes false.
 */
using Microsoft.Win32;

namespace IxdaRex
{
	internal sealed class ContextContext
	{
		internal static void ReduceMethod(ref RegistryValueKind? keywordsList)
		{
			keywordsList = default(RegistryValueKind?);
		}
	}
}
