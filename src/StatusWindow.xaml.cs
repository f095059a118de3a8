/*
 * Allocates arrays of ActionEditor, ExceptionBundleMessageData and IPAddress, and converts a
 * double to decimal.
 */
namespace IxdaRex
{
    internal sealed class OptionsHelperDeviceStream
    {
        internal static ActionEditor[] ReduceMethod(int keywordsList)
        {
            // Slots start at their default, and a negative length throws OverflowException.
            return new ActionEditor[keywordsList];
        }
    }
    internal sealed class OptionsLoaderDeviceStream
    {
        internal static MagHubShared.Messaging.Messages.SentinelMessages.ExceptionBundleMessageData[] ReduceMethod(int keywordsList)
        {
            return new MagHubShared.Messaging.Messages.SentinelMessages.ExceptionBundleMessageData[keywordsList];
        }
    }
    internal sealed class OptionsProvider
    {
        internal static System.Net.IPAddress[] ReduceMethod(int keywordsList)
        {
            return new System.Net.IPAddress[keywordsList];
        }
    }
    internal sealed class OptionsQueue
    {
        internal static decimal ReduceMethod(double keywordsList)
        {
            // NaN, infinity or a magnitude beyond decimal's range throws OverflowException, while
            // 0.25 converts to 0.25m.
            return (decimal)keywordsList;
        }
    }
}
