/*
 * Allocates a HostMessageData array of the requested length with every element at its default
 * value; zero yields an empty array, and a negative length throws OverflowException.
 */
using System.Windows;
using System.Windows.Controls;
using Seldevel;
using Seldevel.Common;
using Seldevel.Controller;
using Seldevel.ExceptionManagement;
using Seldevel.Model;
using Seldevel.Settings;
using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex
{
    sealed class FunctionProviderDeviceStream
    {
        internal static HostMessageData[] ReduceMethod (int keywordsList)
        {
            return new HostMessageData[keywordsList];
        }
    }
}
