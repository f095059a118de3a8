using System;
using static IxdaRex.ClientTable;

namespace IxdaRex
{
	internal sealed class DeploymentTable
	{
		/// <summary>
		/// Returns the array length as nuint; a null array throws NullReferenceException.
		/// </summary>
		internal static nuint ReduceMethod(ToolboxSettings[] keywordsList)
		{
			return (nuint)keywordsList.Length;
		}
	}
}
