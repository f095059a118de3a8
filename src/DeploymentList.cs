/*
 * Casts an object to Action<IHost>; null passes through, mismatched delegates throw.
 */
using System;
using Seldevel.Model;

namespace IxdaRex
{
	internal sealed class DeploymentList
	{
		internal static Action<IHost> ReduceMethod(object keywordsList)
		{
			return (Action<IHost>)keywordsList;
		}
	}
}
