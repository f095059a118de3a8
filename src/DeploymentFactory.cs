/*
 * Returns an ExceptionBundle array's length as nuint; a null array throws NullReferenceException.
 */
using System;
using Seldevel.ExceptionManagement;

namespace IxdaRex
{
	internal sealed class DeploymentFactory
	{
		internal static nuint ReduceMethod(ExceptionBundle[] keywordsList)
		{
			return (nuint)keywordsList.Length;
		}
	}
}
