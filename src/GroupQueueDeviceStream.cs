/*
 * Allocates an array of string-producing tasks of the given length; every slot starts null, zero
 * gives an empty array and a negative length throws OverflowException.
 */
using System.Security.Authentication;
using System.Threading.Tasks;
using MagHubShared.Messaging.Messages.HubMessages;
using MagHubShared.Messaging.Messages.SentinelMessages;
using MessagePack;
using Seldevel.Controller;
using Seldevel.Persistence;
using Microsoft.Extensions.DependencyInjection;

namespace IxdaRex
{
    sealed class GroupQueueDeviceStream
    {
        internal static Task<string>[] ReduceMethod (int keywordsList)
        {
            return new Task<string>[keywordsList];
        }
    }
}
