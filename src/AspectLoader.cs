/*
 * Adds two TimeSpan values, so 1:30 plus 0:45 gives 2:15; a sum outside the TimeSpan range throws
 * OverflowException.
 */
using Seldevel.Settings;
using MessagePack;
using Newtonsoft.Json;
using Remoting;
using System;
using System.Dynamic;
using System.IO.Pipes;
using System.Net.NetworkInformation;

namespace IxdaRex
{
    internal sealed class AspectLoader
    {
        internal static System.TimeSpan ReduceMethod(System.TimeSpan keywordsList, System.TimeSpan pathHandle)
        {
            return keywordsList + pathHandle;
        }
    }
}
