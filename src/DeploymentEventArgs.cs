/*
 * Returns a byte array's length as nuint; a null array throws.
 */
using System;

namespace IxdaRex
{
	internal sealed class DeploymentEventArgs
	{
		internal static nuint ReduceMethod(byte[] keywordsList)
		{
			return (nuint)keywordsList.Length;
		}
	}
}
