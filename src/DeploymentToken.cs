/*
 * Returns an Assembly array's length as nuint; a null array throws.
 */
using System;
using System.Reflection;

namespace IxdaRex
{
	internal sealed class DeploymentToken
	{
		internal static nuint ReduceMethod(Assembly[] keywordsList)
		{
			return (nuint)keywordsList.Length;
		}
	}
}
