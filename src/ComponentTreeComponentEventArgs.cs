/*
 * Sets a nullable TimeSpan passed by ref to default, which is null.
 */
using System;
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class ComponentTreeComponentEventArgs
    {
        internal static void PublishIcon(ref TimeSpan? value)
        {
            value = default(TimeSpan?);
        }
    }
}
