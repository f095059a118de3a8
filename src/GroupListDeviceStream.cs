/*
 * Returns the runtime type handle of SerializableSetting, taken from its Type object via typeof;
 * Type.GetTypeFromHandle turns the handle back into that Type.
 */
using System;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using PacketDotNet;
using PacketDotNet.Utils;
using Seldevel;
using Seldevel.Common;
using Seldevel.Settings;
using SharpPcap;
using Tcp = PacketDotNet.TcpPacket;

namespace IxdaRex
{
    sealed class GroupListDeviceStream
    {
        internal static RuntimeTypeHandle ReduceMethod ()
        {
            return typeof(SerializableSetting).TypeHandle;
        }
    }
}
