/*
 * Returns a ClientTable.ToolboxSettings array's length as nuint; a null array throws.
 */
using System;

namespace IxdaRex
{
	internal sealed class DeploymentTable
	{
		internal static nuint ReduceMethod(ClientTable.ToolboxSettings[] keywordsList)
		{
			return (nuint)keywordsList.Length;
		}
	}
}
