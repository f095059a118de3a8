/*
 * Returns an IntPtr array's length as nuint; a null array throws.
 */
using System;

namespace IxdaRex
{
	internal sealed class DeploymentHelper
	{
		internal static nuint ReduceMethod(IntPtr[] keywordsList)
		{
			return (nuint)keywordsList.Length;
		}
	}
}
