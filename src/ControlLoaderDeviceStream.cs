/*
 * Resets a TaskAwaiter<TcpClient> passed by reference to its default, which is bound to no task.
 */
using System.Runtime.CompilerServices;
using System.Net.Sockets;

namespace IxdaRex
{
	internal sealed class ControlLoaderDeviceStream
	{
		internal static void ReduceMethod(ref TaskAwaiter<TcpClient> keywordsList)
		{
			keywordsList = default(TaskAwaiter<TcpClient>);
		}
	}
}
