/*
 * Turns a string into an NLog Layout through the library's user-defined conversion from string.
 */
using MagHubShared.Messaging.Messages.SentinelMessages;
using NLog.Layouts;

namespace IxdaRex
{
    sealed class EditorSettings
    {
        internal static Layout ReduceMethod (string keywordsList)
        {
            return (Layout)keywordsList;
        }
    }
}
