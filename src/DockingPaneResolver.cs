/*
 * Casts an object to an Action over ICollector and IHost; mismatched delegates throw
 * InvalidCastException.
 */
using System;
using Seldevel.Controller;
using Seldevel.Model;

namespace IxdaRex
{
	internal sealed class DockingPaneResolver
	{
		internal static Action<ICollector, IHost> ReduceMethod(object keywordsList)
		{
			return (Action<ICollector, IHost>)keywordsList;
		}
	}
}
