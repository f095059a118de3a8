/*
 * Returns an LndDeviceData array's length as nuint; a null array throws NullReferenceException.
 */
using System;
using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex
{
	internal sealed class DeploymentDesigner
	{
		internal static nuint ReduceMethod(LndDeviceData[] keywordsList)
		{
			return (nuint)keywordsList.Length;
		}
	}
}
