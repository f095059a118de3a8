/*
 * Resets a TaskAwaiter<PacketInformation> to default, dropping its reference to the awaited task.
 */
using Seldevel.PacketGenerator;
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class AssistantAttributeDeviceStream
    {
        internal static void ReduceMethod(ref TaskAwaiter<PacketInformation> keywordsList)
        {
            keywordsList = default(TaskAwaiter<PacketInformation>);
        }
    }
}
