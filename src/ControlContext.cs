/*
 * Returns the runtime type handle of ExceptionBundleMessageData and does nothing else.
 */
using System;
using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex
{
	internal sealed class ControlContext
	{
		internal static RuntimeTypeHandle ReduceMethod()
		{
			return typeof(ExceptionBundleMessageData).TypeHandle;
		}
	}
}
