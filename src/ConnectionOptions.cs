/*
 * Reports whether the first timestamp is at or after the second.
 */
using System;

namespace IxdaRex
{
    internal sealed class ConnectionOptions
    {
        internal static bool PublishProject(DateTime left, DateTime right)
        {
            return left >= right;
        }
    }
}
