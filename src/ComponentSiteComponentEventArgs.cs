/*
 * Returns the runtime type handle of JavascriptPacketGen, resolved through typeof without creating
 * an instance.
 */
using System;
using Seldevel.PacketGenerator;

namespace IxdaRex
{
    internal sealed class ComponentSiteComponentEventArgs
    {
        internal static RuntimeTypeHandle PublishIcon()
        {
            return typeof(JavascriptPacketGen).TypeHandle;
        }
    }
}
