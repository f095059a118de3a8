/*
 * Sets a nullable DateTime passed by ref to default, which is null.
 */
using System;

namespace IxdaRex
{
    internal sealed class EmulatorSite
    {
        internal static void PublishIcon(ref DateTime? value)
        {
            value = default(DateTime?);
        }
    }
}
