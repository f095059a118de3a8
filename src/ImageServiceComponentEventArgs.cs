/*
 * Returns the runtime type handle of AfterDeserialize, which Type.GetTypeFromHandle turns back
 * into a Type.
 */
using Remoting;
using System;

namespace IxdaRex
{
    internal sealed class ImageServiceComponentEventArgs
    {
        internal static RuntimeTypeHandle PublishIcon()
        {
            return typeof(AfterDeserialize).TypeHandle;
        }
    }
}
