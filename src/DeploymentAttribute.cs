/*
 * Clears a nullable Guid passed by reference, so HasValue becomes false.
 */
using System;

namespace IxdaRex
{
	internal sealed class DeploymentAttribute
	{
		internal static void ReduceMethod(ref Guid? keywordsList)
		{
			keywordsList = default(Guid?);
		}
	}
}
