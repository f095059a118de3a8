/*
 * Casts an object to Action<ServerConfiguration>; null passes through, mismatches throw
 * InvalidCastException.
 */
using System;
using Seldevel.Settings;

namespace IxdaRex
{
	internal sealed class ConfigAttribute
	{
		internal static Action<ServerConfiguration> ReduceMethod(object keywordsList)
		{
			return (Action<ServerConfiguration>)keywordsList;
		}
	}
}
